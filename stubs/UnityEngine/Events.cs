// Stand-in for the engine (Unity): UnityEvent and UnityAction: events whose listeners, added at run time, are called by Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// A callback without arguments, as added to a UnityEvent.
    /// </summary>
    public delegate void UnityAction();

    /// <summary>
    /// A callback with one argument, as added to a UnityEvent&lt;T0&gt;.
    /// </summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A callback with two arguments, as SceneManager.sceneLoaded takes.
    /// </summary>
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// The list of run-time listeners shared by the event kinds.
    /// </summary>
    public abstract class UnityEventBase
    {
        private protected readonly List<System.Delegate> listeners = new List<System.Delegate>();

        /// <summary>
        /// A copy of the listeners, so a listener may add or remove listeners while the event runs.
        /// </summary>
        private protected System.Delegate[] Snapshot()
        {
            return listeners.ToArray();
        }
    }

    /// <summary>
    /// An event without arguments; Invoke calls each listener in the order they were added.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (System.Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    /// <summary>
    /// An event with one argument; Invoke passes it to each listener in the order they were added.
    /// </summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
