// The frame loop of the engine stand-in: Unity's lifecycle messages called by reflection in
// Unity's order, coroutines, Invoke, destroys at the end of the frame and scene loads through
// builders that the host registers. Not a Unity API: the host and the tests drive the game
// through Engine.Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances game time by exactly 1/60 s, so Time.deltaTime is always the same.
        /// In Unity, frame time varies from frame to frame.
        /// </summary>
        const float frameRate = 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly List<Action> frameHooks = new List<Action>();
        static readonly List<Action> resetHooks = new List<Action>();
        static readonly List<Action> inputActions = new List<Action>();
        static readonly List<KeyValuePair<int, Action>> nextFrame = new List<KeyValuePair<int, Action>>();
        static bool building;
        static string pendingScene;
        internal static string activeScene = string.Empty;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string methodName;
            public float due, repeatRate;
        }

        #region Host API

        /// <summary>Registers the builder that creates what the named scene file would hold.</summary>
        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        /// <summary>Makes a prefab: an asset that only its Instantiate'd copies bring to life.</summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.isAsset = true;
            foreach (Type type in components)
                go.AddComponent(type);
            return go;
        }

        /// <summary>Runs frames for the given span of game time, at frameRate frames a second.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * frameRate));
            for (int i = 0; i < frames && !Application.quitRequested; i++)
                Step();
        }

        /// <summary>One frame: Start, input, contacts, Update, Invoke, coroutines, tweens, LateUpdate, visibility, destroys, scene load.</summary>
        public static void Step()
        {
            Time.Advance(1f / frameRate);
            List<MonoBehaviour> behaviours = LiveBehaviours();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null)
                        StartCoroutine(mb, routine, null);
                }
            }
            foreach (Action input in inputActions.ToList())
            {
                inputActions.Remove(input);
                Try(input);
            }
            Physics.RunContacts();
            RunMessage(behaviours, "Update");
            RunInvokes();
            RunCoroutines();
            foreach (Action hook in frameHooks.ToList())
                hook();
            foreach (KeyValuePair<int, Action> answer in nextFrame.Where(a => a.Key < Time.frameCount).ToList())
            {
                nextFrame.Remove(answer);
                Try(answer.Value);
            }
            RunMessage(behaviours, "LateUpdate");
            // OnGUI gets one call per frame here. Unity calls OnGUI several times per frame, once
            // for each GUI event, such as layout and repaint.
            RunMessage(behaviours, "OnGUI");
            Renderer.UpdateVisibility();
            RunDestroys();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        /// <summary>Runs the action in the next frame where Unity handles input: after Start, before Update.</summary>
        public static void Dispatch(Action action) { inputActions.Add(action); }

        /// <summary>Destroys every object and clears every registry, for a test that starts afresh.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList())
            {
                if (!go.destroyed && go.transform.parent == null)
                    DestroyNow(go);
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            inputActions.Clear();
            nextFrame.Clear();
            sceneBuilders.Clear();
            pendingScene = null;
            activeScene = string.Empty;
            Time.ResetClock();
            PlayerPrefs.DeleteAll();
            Resources.Clear();
            Input.Clear();
            Physics.Clear();
            Application.quitRequested = false;
            Debug.Clear();
            AudioSource.played.Clear();
            foreach (Action hook in resetHooks)
                hook();
        }

        /// <summary>For the other stand-ins: work to do every frame (tweens).</summary>
        public static void AddFrameHook(Action hook) { frameHooks.Add(hook); }

        public static void AddResetHook(Action hook) { resetHooks.Add(hook); }

        /// <summary>For the other stand-ins: runs the action on the next frame, where a service's answer comes.</summary>
        public static void NextFrame(Action action) { nextFrame.Add(new KeyValuePair<int, Action>(Time.frameCount, action)); }

        #endregion

        #region Objects and lifecycle

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static List<GameObject> SceneObjects() { return objects.Where(go => go.IsLive).ToList(); }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToList())
            {
                if (go.IsLive && go.activeInHierarchy)
                    list.AddRange(go.components.OfType<MonoBehaviour>());
            }
            return list;
        }

        static void RunMessage(List<MonoBehaviour> behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    Call(mb, message);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!building && c.gameObject.IsLive && c.gameObject.activeInHierarchy)
                Activate(c);
        }

        /// <summary>Runs Awake and OnEnable on a new copy, unless a scene is being built.</summary>
        internal static void ActivateNew(GameObject go)
        {
            if (go != null && !building && go.IsLive && go.activeInHierarchy)
                ActivationChanged(go, true);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (building || !go.IsLive)
                return;
            foreach (Component c in go.components.ToList())
            {
                if (go.activeInHierarchy != nowActive)
                    return;
                if (nowActive)
                    Activate(c);
                else
                    Deactivate(c);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                    ActivationChanged(child.gameObject, nowActive);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || building || mb.gameObject == null || !mb.gameObject.IsLive || !mb.gameObject.activeInHierarchy)
                return;
            if (mb.enabled)
                Activate(mb);
            else if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        static void Activate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
            StopCoroutines(mb, co => true);
        }

        /// <summary>Runs the action; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static void Try(Action action)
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

        /// <summary>Calls a script's method by name, whatever its access; an exception is logged, as Unity does.</summary>
        internal static object Call(object target, string methodName, object arg = null)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, arg != null);
            if (method == null)
                return null;
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null : parameters.Select((p, i) => i == 0 && arg != null ? arg : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Count(p => !p.HasDefaultValue) == (withArg ? 1 : 0))
                    ?? candidates.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0))
                    ?? candidates.FirstOrDefault(m => m.GetParameters().Length <= 1);
            }
            methods[key] = found;
            return found;
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, t <= 0 ? float.NegativeInfinity : Time.time + t));
        }

        static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
            foreach (KeyValuePair<Object, float> pair in due)
            {
                pendingDestroys.Remove(pair);
                if (!pair.Key.destroyed)
                    DestroyNow(pair.Key);
            }
        }

        /// <summary>OnDisable and OnDestroy run, then the object equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                foreach (Component component in go.components.ToList())
                    DestroyComponent(component);
                foreach (Transform child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
                go.transform.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed || c is Transform)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && c.gameObject.IsLive)
            {
                Deactivate(mb);
                if (mb.awoken)
                    Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (mb != null)
            {
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
            }
        }

        #endregion

        #region Scenes

        internal static void LoadScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingScene = name;
        }

        /// <summary>Destroys every root not kept by DontDestroyOnLoad, builds the scene, then wakes its objects.</summary>
        static void LoadNow(string name)
        {
            foreach (GameObject go in objects.ToList())
            {
                if (go.IsLive && go.transform.parent == null && !go.keptOnLoad)
                    DestroyNow(go);
            }
            pendingDestroys.RemoveAll(p => p.Key.destroyed);
            activeScene = name;
            int first = objects.Count;
            building = true;
            try
            {
                sceneBuilders[name]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Skip(first).ToList())
            {
                if (go.IsLive && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToList())
                    {
                        if (go.activeInHierarchy)
                            Activate(c);
                    }
                }
            }
        }

        #endregion

        #region Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    c.stack.Push((IEnumerator)yielded);
                    continue;
                }
                c.waitUntil = WaitFor(yielded);
                return;
            }
        }

        static Func<bool> WaitFor(object yielded)
        {
            int frame = Time.frameCount;
            WaitForSeconds seconds = yielded as WaitForSeconds;
            if (seconds != null)
            {
                float until = Time.time + seconds.seconds;
                return () => Time.time >= until && Time.frameCount > frame;
            }
            Coroutine nested = yielded as Coroutine;
            if (nested != null)
                return () => nested.done;
            // Any other yielded value resumes in the next frame's RunCoroutines. That includes
            // WaitForEndOfFrame and WaitForFixedUpdate. In Unity, WaitForEndOfFrame resumes at the
            // end of the same frame, and WaitForFixedUpdate resumes after the next fixed step.
            return () => Time.frameCount > frame;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done)
                    continue;
                if (c.owner.destroyed)
                    Finish(c);
                else if (c.waitUntil == null || c.waitUntil())
                    Advance(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && match(c)).ToList())
                Finish(c);
        }

        #endregion

        #region Invoke

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeEntry { owner = owner, methodName = methodName, due = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (methodName == null || i.methodName == methodName));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(entry))
                    continue;
                if (entry.owner.destroyed)
                {
                    invokes.Remove(entry);
                    continue;
                }
                if (entry.repeatRate > 0)
                    entry.due += entry.repeatRate;
                else
                    invokes.Remove(entry);
                // A method name that matches nothing is skipped silently here, because FindMethod
                // gives null. Unity logs an error when an Invoke names a method it cannot call.
                Call(entry.owner, entry.methodName);
            }
        }

        #endregion
    }
}
