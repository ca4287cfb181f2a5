// Stand-in for UnityEngine.GameObject: components, tag, layer and activation. A GameObject made
// by Engine.CreatePrefab is an asset, as a prefab is in Unity: it and its children take no part
// in the frame loop and no search finds them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] internal bool keptOnLoad;
        Transform ownTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.attachedTo = this;
            this.components.Add(ownTransform);
            Engine.Register(this);
            foreach (Type type in components)
            {
                if (type != typeof(Transform))
                    AddComponent(type);
            }
        }

        public Transform transform { get { return ownTransform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfValue)
                        return false;
                }
                return true;
            }
        }

        /// <summary>Asset, destroyed or not: whether the frame loop and searches see this object.</summary>
        internal bool IsLive { get { return !destroyed && !ownTransform.root.gameObject.isAsset; } }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
                return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            if (wasActive != activeInHierarchy)
                Engine.ActivationChanged(this, !wasActive);
        }

        /// <summary>
        /// Any string is compared just as given. Unity reports an error when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        #region Components

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (GetComponent(required.type) == null)
                    AddComponent(required.type);
            }
            if (type == typeof(RectTransform))
            {
                if (!(ownTransform is RectTransform))
                    ReplaceTransform(new RectTransform());
                return ownTransform;
            }
            Component c = (Component)Activator.CreateInstance(type);
            c.attachedTo = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        void ReplaceTransform(Transform replacement)
        {
            replacement.attachedTo = this;
            replacement.CopyLocalFrom(ownTransform);
            Transform parent = ownTransform.parent;
            foreach (Transform child in ownTransform.children.ToList())
                child.SetParent(replacement, false);
            ownTransform.SetParent(null, false);
            components[components.IndexOf(ownTransform)] = replacement;
            ownTransform = replacement;
            replacement.SetParent(parent, false);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, found, includeInactive);
        }

        /// <summary>
        /// Inactive objects are searched too here. Unity's GetComponentInParent without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        /// <summary>
        /// A name that no component answers is ignored here, and inactive objects still get the
        /// call. By default, Unity's SendMessage logs an error when nothing receives the message,
        /// and it sends no messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                Engine.Call(mb, methodName, value);
        }

        #endregion
    }
}
