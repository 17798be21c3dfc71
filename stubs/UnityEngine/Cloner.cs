// Stand-in for Unity's Instantiate: copies a whole GameObject hierarchy. References inside the copy point to
// the copy, [Serializable] plain classes, arrays and lists are copied, other references (assets, scene objects) are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, out GameObject root) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            root = Copy(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
            root.transform.Attach(parent);
            return (T)map[original];
        }

        // Builds the copy inactive, so that no message is sent before its fields are set.
        private static GameObject Copy(GameObject source, Dictionary<object, object> map)
        {
            // Here the copy keeps the source name as it is, while Unity adds "(Clone)" to the name
            // of an instantiated root.
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1)) map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                childCopy.transform.Attach(copy.transform);
                childCopy.Activate(child.gameObject.activeSelf);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly;
                    if (serialized && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly) f.SetValue(to, Map(f.GetValue(from), map));
                }
            }
        }

        private static object Map(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object copy) ? copy : o;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Map(a.GetValue(i), map), i);
                    return array;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) list.Add(Map(item, map));
                    return list;
            }
            Type type = value.GetType();
            // A struct is returned here as a plain copy, so object references inside it still
            // point into the source hierarchy; Unity remaps references held in serializable struct
            // fields.
            if (!type.IsClass || type == typeof(string) || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            object instance = Activator.CreateInstance(type, true);
            CopyFields(value, instance, map);
            return instance;
        }
    }
}
