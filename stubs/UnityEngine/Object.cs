// Stand-in for the engine (Unity): the base Object (identity, destruction, cloning, finding) and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using EngineHost;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and is false as a bool.
    /// </summary>
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        private string _name = "";

        /// <summary>
        /// Set once the object is destroyed; from then on it equals null.
        /// </summary>
        internal bool destroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public override bool Equals(object other)
        {
            if (other is null) return IsNull(this);
            return other is Object o && (ReferenceEquals(this, o) || (IsNull(this) && IsNull(o)));
        }

        public override int GetHashCode() => _id;

        private static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        /// <summary>
        /// Destroys the object at the end of the running frame, or at once when no frame runs.
        /// A GameObject takes its children and components with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            Host.Destroy(obj);
        }

        /// <summary>
        /// Marks the root of the object's hierarchy to survive scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keptOnLoad = true;
        }

        /// <summary>
        /// First component of type T on a live object; with includeInactive false only on objects active in
        /// the hierarchy.
        /// </summary>
        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            foreach (GameObject go in Host.LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (go is T asObject) return asObject;
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed) return t;
                }
            }
            return null;
        }

        // ─── Instantiate ─────────────────────────────────────────────────────────

        /// <summary>
        /// A copy of the original under parent, keeping the original's local placement.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)CloneObject(original, parent);
        }

        /// <summary>
        /// Copies the original's whole GameObject (children and components with their serialized fields),
        /// puts it under parent (at the original's world placement when parent is null), then wakes it.
        /// Returns the copy of the original itself (the GameObject or the component).
        /// </summary>
        private static Object CloneObject(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo is null) throw new ArgumentException("Only GameObjects and components can be instantiated here.");

            var map = new Dictionary<Object, Object>();
            GameObject cloneRoot = CloneHierarchy(sourceGo, map);
            cloneRoot.name = sourceGo.name + "(Clone)";

            foreach (var pair in map)
            {
                if (pair.Key is Component sourceComponent && !(pair.Key is Transform))
                {
                    CopySerializedFields(sourceComponent, (Component)pair.Value, map);
                }
            }

            Transform t = cloneRoot.transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
            }
            else
            {
                t.localPosition = sourceGo.transform.position;
                t.localRotation = sourceGo.transform.rotation;
            }

            Host.EndClone(cloneRoot);
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, true);
            clone.tag = source.tag;
            clone.activeSelfValue = source.activeSelf;
            map[source] = clone;

            Transform st = source.transform;
            if (st is RectTransform srt)
            {
                clone.ReplaceTransformWithRect().CopyRectFrom(srt);
            }
            else
            {
                clone.transform.localPosition = st.localPosition;
            }
            clone.transform.localRotation = st.localRotation;
            clone.transform.localScale = st.localScale;
            map[st] = clone.transform;

            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.Attach(copy);
                map[c] = copy;
            }

            foreach (Transform child in st.children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        // ─── Serialized field copying ───────────────────────────────────────────

        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;

        /// <summary>
        /// Copies the fields the engine would serialize. Scripts' fields count when public or
        /// [SerializeField] (and not [NonSerialized]); the engine's own components keep all their state.
        /// </summary>
        private static void CopySerializedFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour sb) ((Behaviour)target).enabledValue = sb.enabledValue;

            for (Type type = source.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour)
                 && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == EngineAssembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly && !engineType) continue;
                    if (!engineType && !IsSerializedField(field)) continue;
                    object value = field.GetValue(source);
                    field.SetValue(target, CopyValue(value, map, 0, engineType));
                }
            }
        }

        private static bool IsSerializedField(FieldInfo field)
        {
            if (field.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract) return false;
            if (type.IsValueType && type.Assembly == EngineAssembly) return true;
            if (type.IsGenericType) return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>
        /// A field's value: references into the copied hierarchy point at their copies, lists are
        /// copied, events come back empty and run-time listeners (delegates) are dropped. A script's
        /// serializable classes are copied by their serialized fields; the engine's own helper objects
        /// and dictionaries whole, while other objects they hold are shared.
        /// </summary>
        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth, bool engine)
        {
            if (value is null) return null;
            if (value is Object obj) return map.TryGetValue(obj, out Object copy) ? copy : value;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Delegate) return null;
            if (IsEngineEvent(type)) return Activator.CreateInstance(type);
            if (depth > 10) return engine ? value : null;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1, engine), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1, engine));
                return copy;
            }
            if (engine && value is IDictionary dictionary && type.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in dictionary) copy[entry.Key] = CopyValue(entry.Value, map, depth + 1, true);
                return copy;
            }
            if (engine && type.Assembly != EngineAssembly) return value;
            object instance = !engine && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine || IsSerializedField(field)) field.SetValue(instance, CopyValue(field.GetValue(value), map, depth + 1, engine));
                }
            }
            return instance;
        }

        /// <summary>
        /// UnityEvents (namespace UnityEngine.Events): a copy starts with no listeners.
        /// </summary>
        private static bool IsEngineEvent(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Namespace == "UnityEngine.Events") return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Makes a private field serialized (copied by Instantiate, shown in the inspector).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// Inspector heading above a field; no effect here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    /// <summary>
    /// Inspector slider bounds of a field; no effect here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    /// <summary>
    /// AddComponent adds the named components first when the object lacks them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
