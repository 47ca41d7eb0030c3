// Stand-in for the engine (Unity): the host side — scenes, the frame loop, object lifecycle, queued input and what was drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace EngineHost
{
    /// <summary>
    /// Runs the game's objects as the engine would: scenes built by registered builders, frames of
    /// FrameLength seconds (Start, Update, coroutines, LateUpdate, OnPostRender, OnGUI, then end-of-frame
    /// destruction and scene loads), and input, clicks and typing queued for the next frame.
    /// </summary>
    public static class Host
    {
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<GameObject> Hovered = new List<GameObject>();
        private static string _pendingScene;
        private static bool _frameRunning;
        private static bool _quitSent;
        private static bool _quitPending;

        /// <summary>Seconds one frame lasts (before Time.timeScale).</summary>
        public static float FrameLength { get; set; } = 0.05f;

        /// <summary>Set by Application.Quit and Quit: the run should end.</summary>
        public static bool QuitRequested { get; set; }

        // ─── Scenes ────────────────────────────────────────────────────────────

        public static void RegisterScene(string name, Action build)
        {
            Scenes[name] = build;
        }

        /// <summary>
        /// Destroys every live object not kept by DontDestroyOnLoad (at once), then runs the scene's builder;
        /// objects it creates wake as they are added, then SceneManager.sceneLoaded is raised. An unknown name
        /// logs an error and loads nothing.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (!Scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no scene of that name is registered.");
                return;
            }
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.IsLive && go.transform.parentValue is null && !go.keptOnLoad) DestroyNow(go);
            }
            build();
            SceneManager.RaiseSceneLoaded();
        }

        internal static void QueueScene(string name)
        {
            _pendingScene = name;
        }

        // ─── Frames ────────────────────────────────────────────────────────────

        /// <summary>
        /// Runs one frame: time advances by FrameLength (scaled by Time.timeScale), the queued input is
        /// taken in, then Start, Update, coroutines, LateUpdate, OnPostRender (camera objects), OnGUI;
        /// at its end the destroyed objects go and a scene SceneManager asked for is loaded.
        /// </summary>
        public static void Frame()
        {
            Time.Advance(FrameLength);
            Input.BeginFrame();
            _frameRunning = true;
            try
            {
                RunStarts();
                Broadcast("Update");
                StepCoroutines();
                Broadcast("LateUpdate");
                foreach (Behaviour b in ActiveBehaviours())
                {
                    if (b.gameObject.GetComponent<Camera>() is Camera camera && camera.enabledValue) Call(b, "OnPostRender");
                }
                ImmediateGui.BeginFrame(Input.DownOrder);
                foreach (Behaviour b in ActiveBehaviours())
                {
                    ImmediateGui.BeforeCall();
                    Call(b, "OnGUI");
                }
                ImmediateGui.EndFrame();
            }
            finally
            {
                _frameRunning = false;
            }
            while (PendingDestroy.Count > 0)
            {
                Object[] batch = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                _pendingScene = null;
                LoadScene(scene);
            }
            if (_quitPending)
            {
                _quitPending = false;
                Quit();
            }
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>
        /// Runs frames until that many unscaled seconds have passed.
        /// </summary>
        public static void Wait(float seconds)
        {
            float end = Time.unscaledTimeValue + seconds - FrameLength * 0.001f;
            while (Time.unscaledTimeValue < end) Frame();
        }

        /// <summary>
        /// Calls OnApplicationQuit on the active behaviours (once) and sets QuitRequested.
        /// </summary>
        public static void Quit()
        {
            if (!_quitSent)
            {
                _quitSent = true;
                foreach (Behaviour b in ActiveBehaviours()) Call(b, "OnApplicationQuit");
            }
            QuitRequested = true;
        }

        /// <summary>
        /// Application.Quit: QuitRequested now; OnApplicationQuit at the end of the running frame, or now
        /// when no frame runs.
        /// </summary>
        internal static void RequestQuit()
        {
            QuitRequested = true;
            if (_frameRunning) _quitPending = true;
            else Quit();
        }

        // ─── Input ─────────────────────────────────────────────────────────────

        /// <summary>The key is down for the next frame only.</summary>
        public static void PressKey(KeyCode k) => Input.Enqueue('p', k);

        public static void HoldKey(KeyCode k) => Input.Enqueue('h', k);

        public static void ReleaseKey(KeyCode k) => Input.Enqueue('r', k);

        /// <summary>The mouse position in screen pixels.</summary>
        public static Vector3 MousePosition
        {
            get => Input.mousePosition;
            set => Input.mousePosition = value;
        }

        /// <summary>The left button goes down for the next frame and up after it.</summary>
        public static void Click() => Input.Enqueue('p', KeyCode.Mouse0);

        public static void MouseDown() => Input.Enqueue('h', KeyCode.Mouse0);

        public static void MouseUp() => Input.Enqueue('r', KeyCode.Mouse0);

        /// <summary>Scroll wheel movement for the next frame.</summary>
        public static void Scroll(float delta) => Input.EnqueueScroll(delta);

        // ─── UI ────────────────────────────────────────────────────────────────

        /// <summary>
        /// Invokes onClick of the active, interactable Button on the first active object with that name.
        /// </summary>
        public static bool ClickButton(string objectName)
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.IsLive || !go.activeInHierarchy || go.name != objectName) continue;
                Button button = go.GetComponent<Button>();
                if (button == null || !button.isActiveAndEnabled || !button.interactable) continue;
                try
                {
                    button.onClick.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Moves the pointer onto the first active object with that name: pointer exit goes to the objects
        /// it leaves (the last one and its parents not shared with the new one), pointer enter to the new one
        /// and its parents it was not already over. False (after the exits) when no such object is active.
        /// On an overlay canvas the mouse goes to the object's middle.
        /// </summary>
        public static bool Hover(string objectName)
        {
            GameObject target = Find(objectName);
            if (target?.transform is RectTransform rect && OnOverlay(rect)) MousePosition = ScreenPoint(rect, rect.rect.center.x, rect.rect.center.y);
            var chain = new List<GameObject>();
            for (Transform t = target?.transform; t is not null; t = t.parentValue) chain.Add(t.gameObject);

            var eventData = new PointerEventData(EventSystem.current);
            foreach (GameObject left in Hovered.ToArray())
            {
                if (chain.Contains(left) || left == null) continue;
                foreach (Component c in left.components.ToArray())
                {
                    if (c is IPointerExitHandler handler && IsActiveHandler(c)) Handle(() => handler.OnPointerExit(eventData));
                }
            }
            foreach (GameObject entered in chain)
            {
                if (Hovered.Contains(entered) || entered == null) continue;
                foreach (Component c in entered.components.ToArray())
                {
                    if (c is IPointerEnterHandler handler && IsActiveHandler(c)) Handle(() => handler.OnPointerEnter(eventData));
                }
            }
            Hovered.Clear();
            Hovered.AddRange(chain);
            return target != null;
        }

        private static bool IsActiveHandler(Component c) => !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled);

        private static void Handle(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>The next frame, the GUI button drawn with that text returns true (a toggle flips).</summary>
        public static void ClickGui(string text) => ImmediateGui.QueueClick(text);

        /// <summary>The next frame, the text field named controlName (GUI.SetNextControlName) gets the text.</summary>
        public static void TypeText(string controlName, string text) => ImmediateGui.QueueTyped(controlName, text);

        /// <summary>Texts drawn by OnGUI in the last frame.</summary>
        public static IReadOnlyList<string> DrawnTexts => ImmediateGui.lastDrawn;

        /// <summary>
        /// What the screen shows: the texts of active text elements on the screen, then the last frame's DrawnTexts.
        /// </summary>
        public static List<string> ScreenTexts()
        {
            var texts = new List<string>();
            foreach (GameObject go in Objects)
            {
                if (!go.IsLive || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is TMP_Text text && text.enabled && !string.IsNullOrEmpty(text.text) && OnScreen(text.rectTransform)) texts.Add(text.text);
                }
            }
            texts.AddRange(DrawnTexts);
            return texts;
        }

        /// <summary>False for a rect of an overlay canvas that lies wholly off the screen, as a panel slid away.</summary>
        static bool OnScreen(RectTransform rect)
        {
            if (!OnOverlay(rect)) return true;
            Vector3 min = ScreenPoint(rect, rect.rect.xMin, rect.rect.yMin);
            Vector3 max = ScreenPoint(rect, rect.rect.xMax, rect.rect.yMax);
            return max.x >= 0f && min.x <= Screen.width && max.y >= 0f && min.y <= Screen.height;
        }

        static bool OnOverlay(RectTransform rect) => rect.GetComponentInParent<Canvas>()?.renderMode == RenderMode.ScreenSpaceOverlay;

        /// <summary>The screen pixel of a point given in the rect's own space, on an overlay canvas.</summary>
        static Vector3 ScreenPoint(RectTransform rect, float x, float y) => rect.position + Vector3.Scale(new Vector3(x, y), rect.lossyScale);

        /// <summary>The first active live object with that name; null if none.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Objects)
            {
                if (go.IsLive && go.activeInHierarchy && go.name == name) return go;
            }
            return null;
        }

        /// <summary>
        /// Makes the object and its hierarchy a prefab asset: no messages, not found, not destroyed by scene
        /// loads. Mark it before adding its components, as they would wake otherwise. Its Instantiate copies
        /// are live objects.
        /// </summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.assetFlag = true;
            return go;
        }

        /// <summary>
        /// For tests: destroys every object at once (kept and prefab ones too) and clears input, the GUI
        /// queue, a pending scene load, QuitRequested and time.
        /// </summary>
        public static void Reset()
        {
            _frameRunning = false;
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.destroyed && go.transform.parentValue is null) DestroyNow(go);
            }
            Objects.Clear();
            Coroutines.Clear();
            PendingDestroy.Clear();
            Hovered.Clear();
            Camera.registered.Clear();
            _pendingScene = null;
            QuitRequested = false;
            _quitSent = false;
            _quitPending = false;
            Time.Reset();
            Input.Reset();
            ImmediateGui.Reset();
        }

        // ─── Lifecycle (used by the engine types) ──────────────────────────────

        internal static void Register(GameObject go) => Objects.Add(go);

        /// <summary>Live objects (no assets), in creation order.</summary>
        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.IsLive) yield return go;
            }
        }

        /// <summary>A component was added: a behaviour on an active live object wakes.</summary>
        internal static void ComponentAdded(Component component)
        {
            if (component is Behaviour b && b.gameObject.IsLive && b.gameObject.activeInHierarchy) Wake(b);
        }

        /// <summary>Instantiate finished copying: the copy becomes live and wakes if active.</summary>
        internal static void EndClone(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root.transform, all, false);
            foreach (GameObject go in all) go.suspended = false;
            if (root.IsLive && root.activeInHierarchy) ActiveChanged(root, true);
        }

        /// <summary>
        /// The object's active state in the hierarchy changed: the behaviours of the hierarchy that became
        /// active wake (Awake the first time, then OnEnable); those that became inactive get OnDisable and
        /// lose their coroutines.
        /// </summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (!go.IsLive) return;
            var all = new List<GameObject>();
            Collect(go.transform, all, true);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is Behaviour b) || b.destroyed) continue;
                    if (nowActive)
                    {
                        if (g.activeInHierarchy) Wake(b);
                    }
                    else
                    {
                        Disable(b);
                        StopCoroutines(b);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.awoken || !b.gameObject.IsLive || !b.gameObject.activeInHierarchy) return;
            if (b.enabledValue && !b.enableCalled)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
            else if (!b.enabledValue)
            {
                Disable(b);
            }
        }

        private static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.destroyed || b.gameObject.destroying || !b.gameObject.activeInHierarchy) return;
            if (b.enabledValue && !b.enableCalled)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        private static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Call(b, "OnDisable");
        }

        /// <summary>
        /// This transform's object and its descendants; with activeOnly, only through children whose own
        /// active flag is set.
        /// </summary>
        private static void Collect(Transform t, List<GameObject> into, bool activeOnly)
        {
            into.Add(t.gameObject);
            foreach (Transform child in t.children.ToArray())
            {
                if (!activeOnly || child.gameObject.activeSelfValue) Collect(child, into, activeOnly);
            }
        }

        /// <summary>Destroy: at the end of the running frame, or now when no frame runs.</summary>
        internal static void Destroy(Object obj)
        {
            if (_frameRunning)
            {
                if (!PendingDestroy.Contains(obj)) PendingDestroy.Add(obj);
            }
            else
            {
                DestroyNow(obj);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        /// <summary>
        /// OnDisable on the hierarchy's enabled behaviours, then OnDestroy on those that woke; then the
        /// objects leave their parent and the world.
        /// </summary>
        private static void DestroyGameObject(GameObject go)
        {
            if (go.destroying) return;
            var all = new List<GameObject>();
            Collect(go.transform, all, false);
            foreach (GameObject g in all) g.destroying = true;
            bool live = go.IsLive;
            if (live)
            {
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Behaviour b && !b.destroyed)
                        {
                            Disable(b);
                            StopCoroutines(b);
                        }
                    }
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is Behaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
                    }
                }
            }
            go.transform.parentValue?.children.Remove(go.transform);
            go.transform.parentValue = null;
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    if (c is Camera camera) Camera.registered.Remove(camera);
                }
                g.destroyed = true;
                Objects.Remove(g);
                Hovered.Remove(g);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && c.gameObject.IsLive)
            {
                Disable(b);
                StopCoroutines(b);
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
            if (c is Camera camera) Camera.registered.Remove(camera);
        }

        /// <summary>Behaviours that get frame messages: enabled (OnEnable run) on active live objects.</summary>
        private static List<Behaviour> ActiveBehaviours()
        {
            var result = new List<Behaviour>();
            foreach (GameObject go in Objects)
            {
                if (!go.IsLive || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b && b.enableCalled) result.Add(b);
                }
            }
            return result;
        }

        /// <summary>Start, once, for each enabled behaviour that has not started; it may return a coroutine.</summary>
        private static void RunStarts()
        {
            foreach (Behaviour b in ActiveBehaviours())
            {
                if (b.started || !b.enableCalled || b.destroyed) continue;
                b.started = true;
                object result = Call(b, "Start");
                if (result is IEnumerator routine && b is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.StartCoroutine(routine);
                }
            }
        }

        /// <summary>A frame message to every started, enabled behaviour on an active object.</summary>
        private static void Broadcast(string message)
        {
            foreach (Behaviour b in ActiveBehaviours())
            {
                if (b.started && b.enableCalled && !b.destroyed) Call(b, message);
            }
        }

        /// <summary>
        /// Calls a message method by name (private and inherited ones too); an exception it throws is logged
        /// as an error and the loop goes on. Returns what the method returned.
        /// </summary>
        private static object Call(Behaviour b, string message)
        {
            MethodInfo method = FindMessage(b.GetType(), message);
            if (method == null) return null;
            try
            {
                return method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (Messages.TryGetValue((type, message), out MethodInfo cached)) return cached;
            MethodInfo found = null;
            if (typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                        null, Type.EmptyTypes, null);
                    if (found != null) break;
                }
            }
            Messages[(type, message)] = found;
            return found;
        }

        // ─── Coroutines ────────────────────────────────────────────────────────

        /// <summary>Runs a new coroutine up to its first yield and keeps it for the frames to come.</summary>
        internal static void StartCoroutine(Coroutine coroutine)
        {
            Coroutines.Add(coroutine);
            Step(coroutine);
        }

        private static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine c in Coroutines)
            {
                if (ReferenceEquals(c.owner, owner)) c.done = true;
            }
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) continue;
                if (c.lastFrame == Time.frame) continue;
                if (c.waitFor != null && !c.waitFor.done) continue;
                if (Time.time < c.resumeAt) continue;
                Step(c);
            }
            Coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Advances the routine to its next yield: null waits a frame, WaitForSeconds waits scaled time,
        /// a Coroutine waits for it to finish, an IEnumerator runs nested inside this one.
        /// </summary>
        private static void Step(Coroutine c)
        {
            c.lastFrame = Time.frame;
            c.waitFor = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        c.resumeAt = Time.time + wait.seconds;
                        return;
                    case Coroutine other:
                        c.waitFor = other;
                        return;
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }
        }
    }
}
