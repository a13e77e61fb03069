// Stand-in for the Unity engine (UnityEngine): objects, components, scripts and their messages.
// Unity is a host program that can't run here; this keeps only what the game's scripts and the
// other stand-ins call, so that the scripts run frame by frame as in the game (see EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        internal bool destroyed;
        private string _name;

        public string name
        {
            get { var c = this as Component; return c != null && c.gameObject != null ? c.gameObject.name : _name; }
            set { var c = this as Component; if (c != null && c.gameObject != null) c.gameObject.name = value; else _name = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { EngineHost.DestroyNow(obj); }

        public static void Destroy(Object obj, float t)
        {
            if (t <= 0f) EngineHost.DestroyNow(obj);
            else EngineHost.delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            EngineHost.suspended++;
            try
            {
                clone = CloneTree(source, null, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            finally { EngineHost.suspended--; }
            EngineHost.Awaken(clone);
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            go.activeSelfValue = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null) go.transform.Attach(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.rotation = source.transform.rotation;
            foreach (var component in source.components.ToList())
            {
                if (component is Transform) continue;
                map[component] = go.AddComponentInternal(component.GetType(), false);
            }
            foreach (var child in source.transform.children.ToList()) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        // Copies each field of a component; references that point inside the original object
        // point inside the copy (lists and arrays too), as Unity's serialization does.
        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour) ((Behaviour)target).enabledValue = ((Behaviour)source).enabledValue;
            for (var type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(target, Remap(field.GetValue(source), map));
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object && map.TryGetValue((Object)value, out mapped)) return mapped;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return GameObject.live.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components).Where(type.IsInstanceOfType).Cast<Object>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)AddComponentInternal(typeof(Transform), false);
            live.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) EngineHost.Propagate(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return AddComponentInternal(type, true); }

        internal Component AddComponentInternal(Type type, bool required)
        {
            if (required)
            {
                foreach (RequireComponent attribute in type.GetCustomAttributes(typeof(RequireComponent), true))
                    if (GetComponent(attribute.m_Type0) == null) AddComponentInternal(attribute.m_Type0, true);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            var script = component as MonoBehaviour;
            if (script != null)
            {
                EngineHost.scripts.Add(script);
                if (activeInHierarchy) EngineHost.Activate(script);
            }
            return component;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            var own = GetComponent(typeof(T));
            if (own != null) return (T)(object)own;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            return live.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var script in components.OfType<MonoBehaviour>().ToList())
                received |= EngineHost.Send(script, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                var script = this as MonoBehaviour;
                if (script == null || !gameObject.activeInHierarchy) return;
                if (value) EngineHost.Activate(script);
                else EngineHost.Send(script, "OnDisable", null);
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime;
        internal object waitFor;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { routine = routine, owner = this };
            EngineHost.Step(coroutine);
            if (!coroutine.done) EngineHost.coroutines.Add(coroutine);
            return coroutine;
        }

        // Stops the coroutine running that very enumerator (a new enumerator stops nothing).
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var coroutine in EngineHost.coroutines)
                if (coroutine.owner == this && ReferenceEquals(coroutine.routine, routine)) coroutine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in EngineHost.coroutines)
                if (ReferenceEquals(coroutine.owner, this)) coroutine.done = true;
        }
    }
}
