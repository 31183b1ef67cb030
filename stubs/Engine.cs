// A plain stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, coroutines and the frame loop. Nothing is drawn; the state is kept.
// The host drives it with Engine.Frame / Engine.Run and hands clicks on with Engine.Click.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        // Destroyed objects compare equal to null, as Unity's do.
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is Component component)
            {
                var map = Engine.CloneHierarchy(component.gameObject);
                return (T)map[component];
            }
            return (T)Engine.CloneHierarchy((GameObject)(Object)original)[original];
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Engine.destroyQueue.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (Type type in components) AddComponent(type);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Unity also sends OnEnable and OnDisable here; this stub only awakens scripts that have
        /// never woken.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.Wake(this);
        }

        internal void SetActiveSilently(bool value) { active = value; }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (activeInHierarchy && component is MonoBehaviour behaviour) Engine.Awaken(behaviour);
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy)) return;
            found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in transform) child.gameObject.Collect(found, includeInactive);
        }

        // Finds an active object by name, as Unity does.
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.Step(coroutine);
            return coroutine;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
                if (gameObject.activeInHierarchy) Engine.Wake(gameObject);
            }
        }

        public Vector3 position
        {
            // Only the parent's position is added; Unity also applies the parent's rotation and
            // scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        internal void SetParentSilently(Transform value)
        {
            parentTransform = value;
            value.children.Add(this);
        }

        /// <summary>
        /// This stub matches direct children by name only, whereas Unity also accepts a path such
        /// as "a/b".
        /// </summary>
        public Transform Find(string childName) { return children.FirstOrDefault(c => !c.destroyed && c.name == childName); }

        public IEnumerator GetEnumerator() { return children.Where(c => !c.destroyed).ToList().GetEnumerator(); }

        public void Rotate(float x, float y, float z) { eulerAngles += new Vector3(x, y, z); }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal float resumeTime;
        internal int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The game clock and frame loop that the host drives.
    public static class Engine
    {
        static float time;
        static int frame;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<DG.Tweening.Tweener> tweens = new List<DG.Tweening.Tweener>();
        static List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

        // Calls a message method (Awake, Start, OnMouseDown...) by name, public or private, as Unity does.
        static void SendMessage(Component component, string message)
        {
            Type type = component.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        // A click on a world object: OnMouseDown on each of its scripts.
        public static void Click(GameObject target)
        {
            // This stub sends OnMouseDown whether or not the object has a Collider; Unity sends it
            // only for clicks on colliders.
            foreach (Component component in target.components.ToList()) SendMessage(component, "OnMouseDown");
        }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            toStart.Add(behaviour);
            SendMessage(behaviour, "Awake");
        }

        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.awoken && !behaviour.destroyed && go.activeInHierarchy) Awaken(behaviour);
            }
            foreach (Transform child in go.transform) Wake(child.gameObject);
        }

        public static void Run(float seconds, float frameTime = 1f / 30f)
        {
            for (float t = 0; t < seconds; t += frameTime) Frame(frameTime);
        }

        /// <summary>
        /// This stub never sends Update or LateUpdate, unlike Unity, which calls them each frame on
        /// enabled scripts.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            time += deltaTime;
            RunStarts();
            foreach (Coroutine coroutine in routines.ToList())
            {
                if (coroutine.resumeFrame <= frame && coroutine.resumeTime <= time)
                {
                    routines.Remove(coroutine);
                    Step(coroutine);
                }
            }
            foreach (DG.Tweening.Tweener tween in tweens.ToList())
            {
                if (tween.Advance(deltaTime)) tweens.Remove(tween);
            }
            FlushDestroyed();
        }

        static void RunStarts()
        {
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (MonoBehaviour behaviour in toStart.ToList())
                {
                    if (behaviour.destroyed) toStart.Remove(behaviour);
                    else if (behaviour.gameObject.activeInHierarchy && behaviour.enabled && !behaviour.started)
                    {
                        toStart.Remove(behaviour);
                        behaviour.started = true;
                        progress = true;
                        // If Start returns an IEnumerator, Unity runs it as a coroutine; this stub
                        // invokes it and discards the result.
                        SendMessage(behaviour, "Start");
                    }
                }
            }
        }

        // Runs a coroutine up to its next yield; stops it when its object is gone or inactive.
        internal static void Step(Coroutine coroutine)
        {
            if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy || !coroutine.routine.MoveNext()) return;
            coroutine.resumeFrame = frame + 1;
            // Any yield other than WaitForSeconds resumes next frame; Unity waits for a yielded
            // Coroutine to finish before resuming.
            coroutine.resumeTime = coroutine.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            routines.Add(coroutine);
        }

        static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go)
                {
                    go.transform.parent?.children.Remove(go.transform);
                    DestroyTree(go);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                    DestroyComponent(component);
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component component in go.components.ToList()) DestroyComponent(component);
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
        }

        static void DestroyComponent(Component component)
        {
            component.destroyed = true;
            if (component is MonoBehaviour behaviour && behaviour.awoken) SendMessage(behaviour, "OnDestroy");
        }

        // Unloads everything, as quitting the game would: each script gets its OnDestroy.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                if (go.transform.parent == null) DestroyTree(go);
            }
            objects.Clear();
            destroyQueue.Clear();
            tweens.Clear();
            toStart.Clear();
            routines.Clear();
            time = 0;
            frame = 0;
        }

        // Object.Instantiate: a deep copy of the hierarchy; references inside it point at the copies.
        internal static Dictionary<Object, Object> CloneHierarchy(GameObject original)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyObjects(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component source) CopyFields(source, (Component)pair.Value, map);
            }
            Wake(copy);
            return map;
        }

        static GameObject CopyObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.SetActiveSilently(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            Transform tr = copy.transform;
            if (parent != null)
            {
                tr.SetParentSilently(parent);
            }
            // The clone's root takes the original's local values; Unity keeps the original's world
            // position and rotation when no parent is given.
            tr.localPosition = original.transform.localPosition;
            tr.localScale = original.transform.localScale;
            tr.eulerAngles = original.transform.eulerAngles;
            foreach (Component component in original.components)
            {
                if (component is Transform || component.destroyed) continue;
                var clone = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (Transform child in original.transform) CopyObjects(child.gameObject, tr, map);
            return copy;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Only public fields are copied here, whereas Unity also copies private fields
                // marked SerializeField.
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized) continue;
                    field.SetValue(target, CopyValue(field.GetValue(source), map));
                }
            }
            if (source is Behaviour b) ((Behaviour)target).enabled = b.enabled;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) return map.TryGetValue(obj, out Object copy) ? copy : obj;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                if (array.Rank == 1)
                {
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }
    }
}
