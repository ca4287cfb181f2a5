// Stand-in for UnityEngine.Object: Unity's null rule for destroyed objects, Destroy at the end
// of the frame, Instantiate as a deep copy of a hierarchy, and the scene searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId = 1;

        [NonSerialized] internal bool destroyed;
        [NonSerialized] readonly int instanceId = nextInstanceId++;
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        #region Unity's null rule

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && IsNull(this); }

        public override int GetHashCode() { return instanceId; }

        #endregion

        #region Destroy

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        /// <summary>Destroys the object at the end of the frame, or t seconds of game time later.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child object marks its root as kept here; Unity wants a root object, or a
            // component on one, and warns about any other.
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.keptOnLoad = true;
        }

        #endregion

        #region Search

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        /// <summary>Searches the components of every active scene object; assets are not found.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        found.Add(c);
                }
            }
            return found.ToArray();
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            T copy = (T)Clone(original);
            Transform t = TransformOf(copy);
            if (t != null)
                t.SetParent(parent, worldPositionStays);
            Engine.ActivateNew(GameObjectOf(copy));
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Clone(original);
            Transform t = TransformOf(copy);
            if (t != null)
            {
                t.SetParent(parent, false);
                t.position = position;
                t.rotation = rotation;
            }
            Engine.ActivateNew(GameObjectOf(copy));
            return copy;
        }

        public static Object Instantiate(Object original)
        {
            Object copy = Clone(original);
            Engine.ActivateNew(GameObjectOf(copy));
            return copy;
        }

        static GameObject GameObjectOf(Object o) { return o as GameObject ?? (o as Component)?.gameObject; }

        static Transform TransformOf(Object o) { return GameObjectOf(o)?.transform; }

        /// <summary>
        /// Copies the whole hierarchy of the original's GameObject. Fields that point inside the
        /// copied hierarchy are pointed at the copy; other references are kept. Game scripts keep
        /// their serialized fields (public or [SerializeField]), the stand-in's own components all
        /// their state; delegates are not copied, as Unity does not serialize them.
        /// </summary>
        static Object Clone(Object original)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = GameObjectOf(original);
            if (source == null)
            {
                // The copy is a new instance with none of the original's fields copied; Unity
                // copies the serialized data of such an object.
                Object plain = (Object)Activator.CreateInstance(original.GetType());
                plain.name = original.name + "(Clone)";
                return plain;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyHierarchy(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            }
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform.GetType());
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyLocalFrom(source.transform);
            if (parent != null)
                copy.transform.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component added = (Component)Activator.CreateInstance(c.GetType());
                added.attachedTo = copy;
                copy.components.Add(added);
                map[c] = added;
            }
            foreach (Transform child in source.transform.children.ToList())
                CopyHierarchy(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsCopied(f))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool IsCopied(FieldInfo f)
        {
            if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly)
                return true;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
                return value;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Delegate)
                return null;
            // A UnityEvent comes back with no listeners; Unity keeps listeners set in the
            // Inspector and drops only those added in code.
            if (value is Events.UnityEventBase)
                return Activator.CreateInstance(value.GetType());
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            Type type = value.GetType();
            // A struct is returned as it is, so Object fields inside it still point at the
            // original hierarchy; Unity remaps those too.
            if (type.IsValueType)
                return value;
            // Every field of such a class is copied, private and NonSerialized ones included;
            // Unity copies only the fields it serializes.
            if ((type.Attributes & TypeAttributes.Serializable) != 0 || type.Assembly == typeof(Object).Assembly)
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, CopyValue(f.GetValue(value), map));
                }
                return copy;
            }
            // Any other class value becomes null on the copy; Unity leaves unserialized fields at
            // what the constructor set.
            return null;
        }

        #endregion
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    /// <summary>AddComponent adds the required types first, as Unity does.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;

        public RequireComponent(Type type) { this.type = type; }
    }
}
