// Stand-in of Unity's Instantiate: copies a hierarchy with the serialized fields of every component
// (public or [SerializeField]), pointing references inside the copied hierarchy at their copies.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyObjects(original, map, pairs);
            copy.name = original.name + "(Clone)";
            foreach (var (from, to) in pairs)
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                            f.SetValue(to, Remap(f.GetValue(from), map));
            copy.transform.SetParent(parent);
            return copy;
        }

        static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(original.name);
            if (!original.activeSelf) copy.SetActive(false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            pairs.Add((original.transform, copy.transform));
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                var made = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(made);
                map[c] = made;
                pairs.Add((c, made));
            }
            foreach (Transform child in original.transform.children)
            {
                GameObject childCopy = CopyObjects(child.gameObject, map, pairs);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case UnityEvent e:
                    var copied = (UnityEvent)Activator.CreateInstance(e.GetType());
                    foreach (UnityAction a in e.listeners)
                        copied.AddListener(a.Target is Object target && map.TryGetValue(target, out Object to)
                            ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), to, a.Method) : a);
                    return copied;
                case Array array:
                    var items = (Array)array.Clone();
                    for (int i = 0; i < items.Length; i++) items.SetValue(Remap(items.GetValue(i), map), i);
                    return items;
                // Any other reference, such as a List or a [Serializable] class instance, is
                // shared between the original and the copy in this stub, whereas Unity's
                // Instantiate gives the copy its own serialized copy.
                default:
                    return value;
            }
        }
    }
}
