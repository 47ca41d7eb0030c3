// Stand-in for the engine (Unity): GameObject, the holder of a transform and components, with its active state.
using System;
using System.Collections.Generic;
using EngineHost;

namespace UnityEngine
{
    /// <summary>
    /// An object of the scene: a name, a tag, an active state, a Transform and a list of components.
    /// Components added to an active, live object wake at once (Awake, then OnEnable).
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;

        /// <summary>
        /// Set by DontDestroyOnLoad on a root object: scene loads leave it alone.
        /// </summary>
        internal bool keptOnLoad;

        /// <summary>
        /// Set by Host.MakePrefab: the object and its hierarchy are an asset, outside the frame loop.
        /// </summary>
        internal bool assetFlag;

        /// <summary>
        /// True while Instantiate builds the object: it gets no messages until the copy is complete.
        /// </summary>
        internal bool suspended;

        /// <summary>
        /// True while the object's OnDisable/OnDestroy run, so a second Destroy does not start over.
        /// </summary>
        internal bool destroying;

        public string tag { get; set; } = "Untagged";

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool suspended)
        {
            this.name = name;
            this.suspended = suspended;
            transform = new Transform();
            Attach(transform);
            Host.Register(this);
        }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfValue) return false;
                Transform parent = transform.parentValue;
                return parent is null || parent.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Whether this object belongs to a prefab asset (it or one of its parents was marked by Host.MakePrefab).
        /// </summary>
        internal bool IsAsset => assetFlag || (transform.parentValue is not null && transform.parentValue.gameObject.IsAsset);

        /// <summary>
        /// Whether the object is in the frame loop: not an asset, not being cloned, not destroyed.
        /// </summary>
        internal bool IsLive => !destroyed && !IsAsset && !IsSuspended;

        private bool IsSuspended => suspended || (transform.parentValue is not null && transform.parentValue.gameObject.IsSuspended);

        /// <summary>
        /// Activating wakes the behaviours of the hierarchy that become active (Awake on their first time,
        /// OnEnable); deactivating calls OnDisable and stops their coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (destroyed || activeSelfValue == value) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            if (before != activeInHierarchy) Host.ActiveChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the components named by [RequireComponent] first, swaps the Transform for a RectTransform
        /// when the component belongs to the UI, then adds and wakes the component.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (destroyed) return null;
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (required.m_Type0 != null && GetComponent(required.m_Type0) is null) AddComponent(required.m_Type0);
            }
            if (componentType == typeof(RectTransform))
            {
                return transform as RectTransform ?? ReplaceTransformWithRect();
            }
            if (IsUiType(componentType) && !(transform is RectTransform))
            {
                RectTransform rect = ReplaceTransformWithRect();
                if (componentType.Name == "Canvas" && rect.parentValue is null)
                {
                    // A root canvas covers the screen.
                    rect.sizeDelta = new Vector2(Screen.width, Screen.height);
                    rect.anchoredPosition = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            Host.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        /// <summary>
        /// Depth first over this object and its children; inactive ones only when includeInactive.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// Every component of type T on this object and its children, depth first; only active ones.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var result = new List<T>();
            if (!activeInHierarchy) return result.ToArray();
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed) result.Add(found);
            }
            foreach (Transform child in transform.children)
                result.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return result.ToArray();
        }

        /// <summary>
        /// This object, then its parents upward; only active ones.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.parentValue)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>
        /// Every component of type T on this object and its parents; only active ones.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var result = new List<T>();
            for (Transform t = transform; t is not null; t = t.parentValue)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components)
                {
                    if (c is T found && !c.destroyed) result.Add(found);
                }
            }
            return result.ToArray();
        }

        internal void Attach(Component component)
        {
            component.gameObjectValue = this;
            components.Add(component);
            if (component is Camera camera) Camera.registered.Add(camera);
        }

        /// <summary>
        /// Puts a RectTransform in place of the plain Transform, keeping parent, children, sibling place and
        /// local position, rotation and scale.
        /// </summary>
        internal RectTransform ReplaceTransformWithRect()
        {
            Transform old = transform;
            var rect = new RectTransform();
            rect.gameObjectValue = this;
            components[components.IndexOf(old)] = rect;
            transform = rect;

            Transform parent = old.parentValue;
            if (parent is not null)
            {
                parent.children[parent.children.IndexOf(old)] = rect;
                rect.parentValue = parent;
            }
            foreach (Transform child in old.children)
            {
                child.parentValue = rect;
                rect.children.Add(child);
            }
            old.children.Clear();
            rect.localPosition = old.localPosition;
            rect.localRotation = old.localRotation;
            rect.localScale = old.localScale;
            old.destroyed = true;
            return rect;
        }

        /// <summary>
        /// UI components live on RectTransforms: those of UnityEngine.UI and TMPro, and the canvas parts.
        /// </summary>
        private static bool IsUiType(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro") return true;
                if (t.Namespace == "UnityEngine" && (t.Name == "Canvas" || t.Name == "CanvasScaler" || t.Name == "GraphicRaycaster")) return true;
            }
            return false;
        }
    }
}
