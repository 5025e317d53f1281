// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject can be cloned here, because a Component or ScriptableObject fails
            // the cast. Unity clones any Object, and for a component it copies the component's
            // whole GameObject.
            return ((GameObject)original).Clone(null, true);
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj != null) EngineLoop.destroys.Add((obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;

        public GameObject(string name = "GameObject", params Type[] components) : this(name, true)
        {
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, bool inScene, bool rect = false)
        {
            this.name = name;
            this.inScene = inScene;
            if (inScene) EngineLoop.objects.Add(this);
            var t = rect ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = EngineLoop.Active(this);
            active = value;
            EngineLoop.Activity(this, before);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.Become(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            EngineLoop.Added(c);
            return c;
        }

        internal GameObject Clone(Transform parent, bool root)
        {
            var copy = new GameObject(root ? name + "(Clone)" : name, true, transform is RectTransform);
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            if (transform is RectTransform r) ((RectTransform)copy.transform).sizeDelta = r.sizeDelta;
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var c in components.Skip(1))
            {
                // This is a shallow copy: fields that point at objects or components in the
                // original hierarchy still point there, and lists are shared. Unity remaps such
                // references to the copies and copies serialized lists.
                var cc = c.Copy();
                cc.gameObject = copy;
                copy.components.Add(cc);
            }
            foreach (Transform child in transform) child.gameObject.Clone(copy.transform, false);
            if (root) foreach (var c in copy.transform.All().SelectMany(t => t.gameObject.components)) EngineLoop.Added(c);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Invocation> invokes = new List<Invocation>();

        internal override Component Copy()
        {
            var c = (MonoBehaviour)base.Copy();
            c.invokes = new List<Invocation>();
            c.awoken = c.started = false;
            return c;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            EngineLoop.Resume(co);
            if (!co.done) EngineLoop.coroutines.Add(co);
            return co;
        }

        public void Invoke(string methodName, float time) => invokes.Add(new Invocation { method = methodName, at = Time.time + time, repeat = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invokes.Add(new Invocation { method = methodName, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
    }

    internal class Invocation
    {
        internal string method;
        internal float at, repeat;
    }

    public sealed class Coroutine
    {
        internal int frame;
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeAt;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 position
        {
            // World position is the sum of the local positions up the parent chain, so unlike
            // Unity, parent rotation and scale are ignored.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            var before = EngineLoop.Active(gameObject);
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            // Only position is kept here, whereas Unity also keeps world rotation and scale when
            // worldPositionStays is true.
            if (worldPositionStays) position = world;
            EngineLoop.Activity(gameObject, before);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal IEnumerable<Transform> All() => new[] { this }.Concat(children.ToList().SelectMany(c => c.All()));

        internal void Become(Transform t)
        {
            t.gameObject = gameObject;
            gameObject.components[0] = t;
            t.localPosition = localPosition; t.localScale = localScale; t.localEulerAngles = localEulerAngles;
            t.parentTransform = parentTransform;
            t.children = children;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = t;
            foreach (var c in children) c.parentTransform = t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// The anchored position is taken as the local position, ignoring the anchors and pivot
        /// that Unity's anchoredPosition is measured from.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
