// A plain stand-in for the Unity engine (no renderer): animation, sprites, sound, particles,
// camera, saved preferences, UI images and scenes. Nothing is drawn or heard: state is read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Named states with their parameters. The host may give a state events: a method
    /// called by name on the object's behaviours a set time after the state starts.</summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        public float speed = 1;
        string state = "Idle";
        float stateTime;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        List<(string state, float time, string method)> events = new List<(string, float, string)>();

        public static int StringToHash(string name)
        {
            int hash = name.Aggregate(17, (h, ch) => h * 31 + ch);
            names[hash] = name;
            return hash;
        }

        /// <summary>Playing the current state again does not restart it.</summary>
        public void Play(string stateName)
        {
            if (stateName == state) return;
            state = stateName;
            stateTime = 0;
        }

        public void Play(int stateNameHash) => Play(names[stateNameHash]);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var b) && b;
        public void SetFloat(string name, float value) => floats[name] = value;

        /// <summary>Host: the current state's name.</summary>
        public string CurrentState => state;
        /// <summary>Host: calls method on the object's behaviours time seconds into the state.</summary>
        public void AddEvent(string stateName, float time, string method) => events.Add((stateName, time, method));

        internal void Tick()
        {
            float before = stateTime;
            stateTime += Host.StepTime * speed;
            foreach (var e in events.Where(e => e.state == state && before < e.time && e.time <= stateTime).ToList())
                foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList())
                    Host.Send(b, e.method);
        }

        internal override void Cloned()
        {
            bools = new Dictionary<string, bool>(bools);
            floats = new Dictionary<string, float>(floats);
            events = events.ToList();
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
        public int shortNameHash => Animator.StringToHash(state);
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public static class Resources
    {
        /// <summary>There is no art: a blank sprite named by the path.</summary>
        public static Object Load(string path, Type systemTypeInstance) => new Sprite { name = path };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public void Play() { isPlaying = true; isPaused = false; }
        public void Stop() { isPlaying = false; isPaused = false; }
        public void Pause() { isPlaying = false; isPaused = true; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => Host.Live().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>())
                                         .FirstOrDefault(c => c != null && c.enabled);
    }

    /// <summary>Kept in memory for the process.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static float GetFloat(string key, float defaultValue = 0) => floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static void DeleteAll() { ints.Clear(); floats.Clear(); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.Scene };
        /// <summary>Loads at the end of the current step.</summary>
        public static void LoadScene(string sceneName) => Host.pendingLoad = sceneName;
    }
}
