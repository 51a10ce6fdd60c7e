// Stand-in for the Unity engine (not Unity's code): objects, game objects and components, with the
// members that src/ and player/ call. The lifecycle itself runs in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Compares references only, so a destroyed object is not Equals(null) here, while the ==
        /// above and Unity's Equals both treat it as equal to null.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static Object Instantiate(Object original) => EngineHost.Instantiate(original);
        public static void Destroy(Object obj) => EngineHost.Destroy(obj, false);
        public static void DestroyImmediate(Object obj) => EngineHost.Destroy(obj, true);
        public static void DontDestroyOnLoad(Object obj) => EngineHost.KeepOnLoad(obj);

        /// <summary>Components of active objects, enabled or not, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineHost.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Func<GameObject> prefabBuilder;
        internal bool keepOnLoad;
        private bool selfActive = true;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = types.Contains(typeof(RectTransform));
            AddInternal(rect ? new RectTransform() : new Transform());
            EngineHost.Register(this);
            foreach (Type t in types)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        // A prefab as Resources.Load hands it back: Instantiate builds a fresh copy with its builder.
        internal GameObject(string name, Func<GameObject> builder)
        {
            this.name = name;
            prefabBuilder = builder;
            AddInternal(new Transform());
        }

        public Transform transform => (Transform) components[0];
        public bool activeInHierarchy => selfActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value) return;
            var before = transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).ToList();
            selfActive = value;
            EngineHost.ActivationChanged(this, before);
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in req.Types)
                    if (GetComponent(needed) == null) AddComponent(needed);
            if (type == typeof(RectTransform))
            {
                // Turns the plain transform into a rect transform, as the engine does for UI objects.
                var rect = new RectTransform();
                transform.CopyTo(rect);
                components[0] = rect;
                rect.owner = this;
                return rect;
            }
            var component = (Component) Activator.CreateInstance(type, true);
            AddInternal(component);
            EngineHost.ComponentAdded(component);
            return component;
        }

        private void AddInternal(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T GetComponent<T>() => (T) (object) GetComponent(typeof(T));

        public Component GetComponent(Type type) =>
            components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        public static GameObject Find(string name) =>
            EngineHost.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                EngineHost.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableSent;
        internal int order, index;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines() => coroutines.Clear();

        public void Invoke(string methodName, float time) => EngineHost.ScheduleInvoke(this, methodName, time);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal object wait;
        internal float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                EngineHost.ReportException(owner, "coroutine", e);
                more = false;
            }
            if (!more)
            {
                owner.coroutines.Remove(this);
                return;
            }
            wait = routine.Current;
            if (wait is WaitForSeconds seconds) resumeAt = Time.time + seconds.seconds;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type[] Types;
        public RequireComponent(Type type) { Types = new[] { type }; }
        public RequireComponent(Type type, Type type2) { Types = new[] { type, type2 }; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public readonly int order;
        public DefaultExecutionOrder(int order) { this.order = order; }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
