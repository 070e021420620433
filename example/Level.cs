using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part, as a scene file and the touch buttons would do it: builds the levels with the
/// game's real classes and presses the game's buttons for typed commands.
/// </summary>
public static class Level
{
    /// <summary>Clears the world and loads scene: World1 is the full level, any other name the
    /// basic one (floor, fox, camera, manager and UI).</summary>
    public static void Start(string scene = "World1")
    {
        Host.Clear();
        Host.Register(scene, Basic);
        Host.Register("World2", Basic);
        Host.Register("World1", World1);
        Host.Load(scene);
    }

    /// <summary>l/r press and hold left/right, s releases, j jumps, o is the action button, b/f press
    /// and release rewind, w N runs N steps. Returns the state line.</summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        FoxControl fox = GameObject.Find("Fox")?.GetComponent<FoxControl>();
        TimeControl time = Camera.main?.GetComponent<TimeControl>();
        switch (words[0])
        {
            case "l": fox.InPressl(); break;
            case "r": fox.InPressr(); break;
            case "s": fox.OutPressl(); fox.OutPressr(); break;
            case "j": fox.OnJump(); break;
            case "o": fox.DoOp(); break;
            case "b": time.BeginBack(); break;
            case "f": time.FinishBack(); break;
            case "w": Host.Step(int.Parse(words[1])); break;
            default: return "commands: l r s j o b f, w N, q";
        }
        return Describe();
    }

    public static string Describe()
    {
        GameObject fox = GameObject.Find("Fox");
        string state = "no fox";
        if (fox != null)
        {
            Animator anima = fox.GetComponent<Animator>();
            state = $"fox {(Vector2)fox.transform.position} facing {(fox.transform.localScale.x > 0 ? "right" : "left")} " +
                    $"state {anima.CurrentState} jump {anima.GetBool("Jump")}";
        }
        return $"{Host.Scene} step {Host.Steps} {state} died {GameManager.Instance.Died} stars {PlayerPrefs.GetInt(Host.Scene, 0)}";
    }

    /// <summary>Floor, fox, camera, manager and UI.</summary>
    static void Basic()
    {
        GameObject camera = Make("Main Camera", "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<TimeControl>();
        GameObject manager = Make("GameManager");
        GameManager gm = manager.AddComponent<GameManager>();
        gm.AudioBG = manager.AddComponent<AudioSource>();
        gm.AudioOT = manager.AddComponent<AudioSource>();
        gm.BgClips = new[] { new AudioClip { name = "music" } };
        Make("overlay", parent: Make("MaskP").transform).SetActive(false);
        Make("TimeControl").AddComponent<Image>().color = new Color(1, 1, 1, 0.59f);
        GameObject choke = Make("ChokePro");
        Make("back", parent: choke.transform).AddComponent<Image>().color = new Color(1, 1, 1, 0);
        Make("pro", parent: choke.transform).AddComponent<Image>().color = new Color(1, 1, 1, 0);
        Make("Star1").AddComponent<Image>().enabled = false;
        Box("floor", "floor", 25, -0.5f, 70, 1);
        Fox(0, 0.5f);
        GameManager.Instance.SetBG(0);
    }

    /// <summary>Along the floor: a door to World2 on the left; a star, a key, a lock, a switch, a
    /// pool of water, a trap and a worm between two bounds on the right.</summary>
    static void World1()
    {
        Basic();
        GameObject door = Box("World2", "door", -5, 1, 1, 2, true);
        Make("prompt", parent: door.transform).SetActive(false);
        Make("World1Door", parent: door.transform).AddComponent<SpriteRenderer>();
        Box("star1", "star", 2, 0.5f, 0.5f, 0.5f, true).AddComponent<SpriteRenderer>();
        Key(4, 0.15f);
        GameObject lockObj = Box("lock", "lock", 7, 1, 0.5f, 2);
        lockObj.AddComponent<Animator>();
        lockObj.AddComponent<AudioSource>();
        lockObj.AddComponent<SpriteRenderer>();
        lockObj.AddComponent<Lock>();
        Box("bar", "Untagged", 0, 0.8f, 0.5f, 0.4f, parent: lockObj.transform);
        GameObject switchObj = Box("switch1", "switch", 9, 0.5f, 0.5f, 1, true);
        switchObj.AddComponent<SpriteRenderer>();
        switchObj.AddComponent<Switch>();
        Box("water", "water", 12, 0.45f, 2, 1.5f, true);
        Box("trap", "trap", 15, 0.2f, 0.5f, 0.4f);
        Box("bound", "bound", 17, 0.25f, 0.2f, 0.5f);
        Box("bound", "bound", 23, 0.25f, 0.2f, 0.5f);
        Worm(20, 0.25f);
    }

    public static GameObject Make(string name, string tag = "Untagged", float x = 0, float y = 0, Transform parent = null)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static GameObject Box(string name, string tag, float x, float y, float w, float h, bool trigger = false, Transform parent = null)
    {
        GameObject go = Make(name, tag, x, y, parent);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>The fox: children foot, hand, heart and particles, in this order.</summary>
    public static GameObject Fox(float x, float y)
    {
        GameObject fox = Box("Fox", "Fox", x, y, 0.8f, 1);
        fox.AddComponent<Rigidbody2D>();
        fox.AddComponent<Animator>().AddEvent("DuDie", 0.5f, "DuDie");
        fox.AddComponent<SpriteRenderer>();
        fox.AddComponent<AudioSource>();
        FoxData data = fox.AddComponent<FoxData>();
        fox.AddComponent<FoxControl>();
        data.AudioClips = new[] { "door", "stomp", "star", "switch" }.Select(n => new AudioClip { name = n }).ToArray();
        data.FadeScene = Make("FadeScene");
        data.FadeScene.AddComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        data.FadeScene.AddComponent<SceneFadeInOut>();
        Host.Prefab(data.FadeScene);
        // The foot sits below the body, so that its ground probe does not reach the fox itself.
        data.m_foot = Box("foot", "Untagged", 0, -0.6f, 0.5f, 0.1f, true, fox.transform);
        data.m_foot.AddComponent<FoxFoot>();
        Make("hand", "Untagged", 0.45f, 0, fox.transform);
        Box("heart", "Untagged", 0, 0.45f, 0.5f, 0.1f, true, fox.transform).AddComponent<Heart>();
        Make("particles", "Untagged", 0, 0, fox.transform).AddComponent<ParticleSystem>();
        return fox;
    }

    /// <summary>A key: a trigger box that meets locks and a solid core that rests on the floor.</summary>
    public static GameObject Key(float x, float y)
    {
        GameObject key = Box("key", "key", x, y, 0.6f, 0.35f, true);
        key.AddComponent<Rigidbody2D>();
        key.AddComponent<SpriteRenderer>();
        key.AddComponent<AudioSource>();
        Make("core", "Untagged", 0, 0, key.transform).AddComponent<CircleCollider2D>().radius = 0.15f;
        key.AddComponent<Key>();
        return key;
    }

    public static GameObject Worm(float x, float y)
    {
        GameObject worm = Box("worm", "worm", x, y, 0.6f, 0.5f);
        worm.AddComponent<Rigidbody2D>();
        worm.AddComponent<Animator>();
        worm.AddComponent<SpriteRenderer>();
        worm.AddComponent<Worm>().m_foot = Make("foot", "Untagged", 0, -0.3f, worm.transform);
        return worm;
    }
}
