// A plain stand-in for the Unity engine (no renderer): objects, components, behaviours, transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal virtual bool IsDestroyed => false;

        static bool Gone(Object o) => o is null || o.IsDestroyed;

        /// <summary>A destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies the whole hierarchy with its components' current field values; references
        /// into the copied hierarchy lead to the copies.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            var copy = source.CopyTree(map, null);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.localRotation = rotation.z;
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) c.CopyFields((Component)pair.Key, map);
            foreach (var c in map.Values.OfType<Component>().ToList())
                Host.Send(c, "Awake");
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        /// <summary>Takes effect at the end of the step, with the children.</summary>
        public static void Destroy(Object obj) => Host.destroying.Add(obj as GameObject ?? ((Component)obj).gameObject);

        public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject).kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool active = true, destroyed, kept, prefab;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Host.objects.Add(this);
        }

        internal override bool IsDestroyed => destroyed;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>In the scene: alive and not part of a prefab.</summary>
        internal bool InScene => !destroyed && !transform.Root.gameObject.prefab;
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            Host.Send(c, "Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(g => g.tag == tag).ToArray();

        internal GameObject CopyTree(Dictionary<object, object> map, Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localRotation = transform.localRotation;
            foreach (var c in components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in transform.children.ToList())
                child.gameObject.CopyTree(map, copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        internal override bool IsDestroyed => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Self, then the parents.</summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }

        /// <summary>Self, then the children.</summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too, unlike Unity, whose GetComponentInChildren
            // without includeInactive skips components on inactive GameObjects.
            if (GetComponent<T>() is T found) return found;
            foreach (var child in transform.children)
                if (child.GetComponentInChildren<T>() is T inChild) return inChild;
            return default;
        }

        /// <summary>Copies the instance fields of the component's own types, pointing references
        /// into the copied hierarchy at their copies.</summary>
        internal void CopyFields(Component source, Dictionary<object, object> map)
        {
            for (var t = GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(source);
                    // Every instance field declared below MonoBehaviour is copied, private ones
                    // included, unlike Unity, which clones only serialized fields.
                    f.SetValue(this, value != null && map.TryGetValue(value, out var mapped) ? mapped : value);
                }
            if (this is Behaviour b) b.enabled = ((Behaviour)source).enabled;
            Cloned();
        }

        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it sends no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
        internal bool Running => enabled && gameObject.activeInHierarchy && gameObject.InScene;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs to the first yield at once; a WaitForSeconds resumes after that much game time.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            co.Resume();
            return co;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;

        internal void Resume()
        {
            Host.coroutines.Remove(this);
            if (!routine.MoveNext()) return;
            resumeAt = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : Host.StepTime);
            Host.coroutines.Add(this);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Position, scale and z turn relative to the parent. A child follows its parent's
    /// position, scale (a flip of x mirrors it) and turn.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal float localRotation;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            // Only the local values are kept, so the world pose changes, unlike Unity's parent
            // setter, which keeps the world position, rotation and scale as SetParent does.
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }

        internal Transform Root => parent is null ? this : parent.Root;
        internal float WorldRotation => localRotation + (parent is null ? 0 : parent.WorldRotation);
        public Transform GetChild(int index) => children[index];

        public Quaternion rotation
        {
            get => Quaternion.Euler(0, 0, WorldRotation);
            set => localRotation = value.z - (parent is null ? 0 : parent.WorldRotation);
        }

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent is null ? value : parent.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            double a = WorldRotation * Math.PI / 180, c = Math.Round(Math.Cos(a), 6), s = Math.Round(Math.Sin(a), 6);
            Vector3 scale = LossyScale, o = position;
            float x = p.x * scale.x, y = p.y * scale.y;
            return new Vector3((float)(o.x + x * c - y * s), (float)(o.y + x * s + y * c), o.z + p.z * scale.z);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            double a = -WorldRotation * Math.PI / 180, c = Math.Round(Math.Cos(a), 6), s = Math.Round(Math.Sin(a), 6);
            Vector3 scale = LossyScale, d = w - position;
            return new Vector3((float)((d.x * c - d.y * s) / scale.x), (float)((d.x * s + d.y * c) / scale.y), d.z / scale.z);
        }

        Vector3 LossyScale
        {
            get
            {
                var p = parent is null ? Vector3.one : parent.LossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            var turn = WorldRotation;
            parent = newParent;
            position = world;
            rotation = Quaternion.Euler(0, 0, turn);
        }

        /// <summary>
        /// Moves along world axes, unlike Unity, whose Translate by default moves along the
        /// transform's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) => position = position + translation;
    }
}
