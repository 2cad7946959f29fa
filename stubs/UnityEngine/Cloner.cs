// Stand-in for the Unity engine's Instantiate (UnityEngine): copies a whole hierarchy and its components'
// serialized fields, pointing references into the original at their clones, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, bool worldSpace)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (position != null) copy.transform.position = position.Value;
            if (parent != null)
            {
                Vector3 world = copy.transform.position;
                copy.transform.SetParentSilently(parent);
                if (worldSpace) copy.transform.position = world;
            }
            if (copy.activeInHierarchy) Engine.Activate(copy);
            return original is GameObject ? copy : map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            Transform from = source.transform, to = go.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localEulerAngles = from.localEulerAngles;
            if (from is RectTransform rf && to is RectTransform rt)
            {
                rt.anchorMin = rf.anchorMin;
                rt.anchorMax = rf.anchorMax;
            }
            foreach (Component c in source.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = go;
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in from.children)
            {
                GameObject childCopy = Copy(child.gameObject, map);
                childCopy.transform.SetParentSilently(to);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                // Only arrays of Unity Objects are copied and remapped. Other arrays, lists and
                // plain serializable objects fall to default and are shared by the original and
                // the clone, unlike Unity's Instantiate, which gives the clone its own copies and
                // also remaps references held in lists.
                case Array array when typeof(Object).IsAssignableFrom(array.GetType().GetElementType()):
                    var copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                    return copy;
                case UnityEventBase e:
                    return e.CloneFor(o => (Object)Remap(o, map));
                default:
                    return value;
            }
        }
    }
}
