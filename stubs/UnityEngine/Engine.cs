// Stands in for the Unity engine's player loop and object lifecycle (not Unity API): the host calls
// Engine.Update once per frame; Engine.Reset clears the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>One frame: advances Time, runs Start once, then Update, on every live, enabled
        /// behaviour whose GameObject is active in the hierarchy (a snapshot taken at the frame's start).</summary>
        public static void Update(float deltaTime)
        {
            Time.Advance(deltaTime);
            var behaviours = objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray()).ToArray();
            foreach (var behaviour in behaviours)
            {
                if (!IsRunning(behaviour) || behaviour.started) continue;
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            // Only Start and Update are called each frame in this stub; Unity's loop also runs
            // FixedUpdate, LateUpdate and coroutines.
            foreach (var behaviour in behaviours)
                if (IsRunning(behaviour) && behaviour.started) Call(behaviour, "Update");
        }

        /// <summary>A fresh engine, as at the program's start: destroys every live GameObject and sets Time to 0.</summary>
        public static void Reset()
        {
            Time.Reset();
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null) Object.Destroy(go);
            objects.Clear();
        }

        static bool IsRunning(Behaviour b)
        {
            return !b.destroyed && b.awoken && b.isEnabled && b.gameObject.activeInHierarchy;
        }

        internal static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.isEnabled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b.enableCalled) return;
            b.enableCalled = true;
            Call(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down the hierarchy when activeInHierarchy changed.</summary>
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            var now = go.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var b in go.components.OfType<Behaviour>().ToArray())
            {
                if (b.destroyed || go.activeInHierarchy != now) continue;
                if (now) Wake(b);
                else Disable(b);
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, wasActive);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                go.active = false;
                ActiveChanged(go, true);
            }
            DestroyTree(go);
            var parent = go.transform.parent;
            if (parent != null) parent.children.Remove(go.transform);
            go.transform.parentTransform = null;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            foreach (Transform child in go.transform) DestroyTree(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                Disable(b);
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static void Call(Behaviour target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); method == null && type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            if (method != null) Invoke(method, target, null);
        }

        internal static void Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // The exception leaves this call and ends the frame's remaining calls, unlike
                // Unity, which logs an exception thrown by a callback and goes on to the next one.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        // Instantiate: clones the GameObject hierarchy, then copies each component's serialized fields,
        // pointing references into the cloned hierarchy at the clones.
        internal static Object Clone(Object original)
        {
            var sourceRoot = original is Component component ? component.gameObject : original as GameObject;
            if (sourceRoot == null)
            {
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                CopyFields(original, copy, original.GetType(), typeof(object), new Dictionary<Object, Object>(), true);
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(sourceRoot, map);
            root.name = sourceRoot.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, from.GetType(), typeof(MonoBehaviour), map, false);
            ActiveChanged(root, false);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.active = false;
            map[source] = go;
            map[source.transform] = go.transform;
            // Only localScale and anchoredPosition carry over to the clone's transform here;
            // Unity's Instantiate copies the whole transform, position and rotation included.
            go.transform.localScale = source.transform.localScale;
            ((RectTransform)go.transform).anchoredPosition = ((RectTransform)source.transform).anchoredPosition;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform)
            {
                var clone = CloneTree(child.gameObject, map);
                clone.transform.parentTransform = go.transform;
                go.transform.children.Add(clone.transform);
            }
            go.active = source.active;
            return go;
        }

        // Engine types copy all their fields; the game's own types only what Unity serializes
        // (public or [SerializeField], not readonly or [NonSerialized], of a serializable type).
        static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map, bool all)
        {
            for (; type != null && type != stop && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                var engine = type.Namespace != null && type.Namespace.StartsWith("UnityEngine");
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized) continue;
                    if (!all && !engine && (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField))) || !Serializable(field.FieldType))) continue;
                    field.SetValue(to, CopyValue(field.GetValue(from), map, all || engine));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))
                || (t.Assembly == typeof(Engine).Assembly && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool all)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                // The clone gets a new empty event, unlike Unity, whose Instantiate copies the
                // persistent listeners set in the inspector.
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType(), true);
                case string _: return value;
                case Delegate _: return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (var i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map, all), i);
                    return newArray;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map, all));
                return list;
            }
            if (type.Assembly != typeof(Engine).Assembly) return value;
            var copy = type.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, type, typeof(object), map, all);
            return copy;
        }
    }
}
