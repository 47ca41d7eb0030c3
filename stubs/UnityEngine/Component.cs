// Stand-in for the engine (Unity): Component, Behaviour, MonoBehaviour and the coroutine types.
using System.Collections;
using System.Collections.Generic;
using EngineHost;

namespace UnityEngine
{
    /// <summary>
    /// A part attached to a GameObject; its name is the object's name.
    /// </summary>
    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject => gameObjectValue;

        public Transform transform => gameObjectValue.transform;

        public override string name
        {
            get => gameObjectValue is null ? base.name : gameObjectValue.name;
            set
            {
                if (gameObjectValue is null) base.name = value;
                else gameObjectValue.name = value;
            }
        }

        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectValue.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => gameObjectValue.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();

        public T[] GetComponentsInParent<T>() => gameObjectValue.GetComponentsInParent<T>();
    }

    /// <summary>
    /// A component that can be switched on and off; the host tracks where it is in its lifecycle.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        /// <summary>Awake has run.</summary>
        internal bool awoken;

        /// <summary>Start has run (or is running).</summary>
        internal bool started;

        /// <summary>OnEnable has run and OnDisable has not run since.</summary>
        internal bool enableCalled;

        /// <summary>
        /// Switching it calls OnEnable / OnDisable while the object is active.
        /// </summary>
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                Host.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => enableCalled && !destroyed;
    }

    /// <summary>
    /// Base of the scripts: the host calls their messages (Awake, OnEnable, Start, Update, LateUpdate,
    /// OnGUI, OnDisable, OnDestroy, …) by name and runs their coroutines.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine up to its first yield now, then once a frame after Update as its yields allow.
        /// Fails with an error on an inactive object.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Host.StartCoroutine(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine is not null) routine.done = true;
        }
    }

    /// <summary>
    /// Base of what a coroutine may yield to wait.
    /// </summary>
    public class YieldInstruction
    {
    }

    /// <summary>
    /// A running routine: a stack of enumerators (nested ones run inside their caller) and what it waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;

        /// <summary>Scaled time before which a WaitForSeconds keeps it waiting.</summary>
        internal float resumeAt;

        /// <summary>Another coroutine it waits to finish.</summary>
        internal Coroutine waitFor;

        /// <summary>The frame it last ran in, so one started during a frame does not run twice in it.</summary>
        internal int lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    /// <summary>
    /// Suspends a coroutine for a number of seconds of scaled time.
    /// </summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
