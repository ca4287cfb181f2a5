// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: the component accessors,
// enabling, coroutines and Invoke. Engine.cs runs their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject attachedTo;

        public GameObject gameObject { get { return attachedTo; } }
        public Transform transform { get { return attachedTo.transform; } }

        public override string name { get { return attachedTo != null ? attachedTo.name : base.name; } set { if (attachedTo != null) attachedTo.name = value; else base.name = value; } }

        public string tag { get { return attachedTo.tag; } set { attachedTo.tag = value; } }

        public bool CompareTag(string tag) { return attachedTo.CompareTag(tag); }

        public T GetComponent<T>() { return attachedTo.GetComponent<T>(); }
        public Component GetComponent(Type type) { return attachedTo.GetComponent(type); }
        public T[] GetComponents<T>() { return attachedTo.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return attachedTo.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return attachedTo.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return attachedTo.GetComponentInParent<T>(); }

        public void SendMessage(string methodName, object value = null) { attachedTo.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        /// <summary>Enabling or disabling a script on an active object runs OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue)
                    return;
                enabledValue = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && attachedTo != null && attachedTo.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnableCalled;

        public static void print(object message) { Debug.Log(message); }

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        /// <summary>Started by name, so StopCoroutine(name) can stop it.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            IEnumerator routine = (IEnumerator)Engine.Call(this, methodName, value);
            return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }

        #endregion

        #region Invoke

        /// <summary>Calls the named method after time seconds of game time, even while disabled.</summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }

        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

        public void CancelInvoke() { Engine.CancelInvokes(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }

        #endregion
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Func<bool> waitUntil;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>Waits in unscaled time, so it runs out while the game is paused.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;

        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }

        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    /// <summary>
    /// This is an empty class with no isDone or progress, unlike Unity's AsyncOperation, which
    /// reports both.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }
}
