using System;
using UnityEngine;
using Xunit;

// The engine's world is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from cleared PlayerPrefs, builds its scene with the example's Level
/// and fails when a script threw.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest() => PlayerPrefs.DeleteAll();

    public void Dispose() => Assert.Empty(Host.Errors);

    protected static GameObject Fox => GameObject.Find("Fox");
    protected static GameManager Manager => GameManager.Instance;
    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static string State(GameObject go) => go.GetComponent<Animator>().CurrentState;

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Level.Command(command);
    }

    protected static void Place(GameObject go, float x, float y) => go.transform.position = new Vector3(x, y, 0);

    protected static GameObject Body(string name, string tag, float x, float y, bool kinematic = true)
    {
        GameObject go = Level.Box(name, tag, x, y, 1, 0.5f);
        go.AddComponent<Rigidbody2D>().isKinematic = kinematic;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        return go;
    }

    /// <summary>Puts the fox's foot on the back of World1's worm; returns the worm.</summary>
    protected static GameObject FoxOnWorm()
    {
        GameObject worm = GameObject.Find("worm");
        Place(Fox, worm.transform.position.x, 1.1f);
        return worm;
    }

    /// <summary>A volcano at (x, y) whose clouds, 2 wide, fly at speed.</summary>
    protected static Volcano Volcano(float x, float y, Vector2 speed)
    {
        GameObject cloud = Level.Box("Cloud", "cloud", 0, 0, 2, 0.5f);
        cloud.AddComponent<Rigidbody2D>().isKinematic = true;
        cloud.AddComponent<Animator>();
        cloud.AddComponent<Cloud>();
        Host.Prefab(cloud);
        GameObject go = Level.Make("volcano", "volcano", x, y);
        go.AddComponent<SpriteRenderer>();
        Level.Make("mouth", parent: go.transform);
        Volcano volcano = go.AddComponent<Volcano>();
        volcano.Cloud = cloud;
        volcano.shotspeed = speed;
        return volcano;
    }

    /// <summary>Steps until the fox dies; returns the steps it took.</summary>
    protected static int UntilDying()
    {
        int steps = 0;
        while (!Manager.IsDying && steps < 500) { Host.Step(); steps++; }
        return steps;
    }
}
