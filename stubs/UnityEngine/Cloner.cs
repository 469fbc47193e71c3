// Stand-in for Unity's Instantiate: clones a whole hierarchy with every component, copies serialized fields
// (public or [SerializeField]; every field of a stand-in component) and points references that lead inside
// the original hierarchy at the matching clones, as Unity documents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Cloner
    {
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Assembly stubs = typeof(Cloner).Assembly;

        public static Object Clone(Object original, Vector3? pos, Quaternion? rot, Transform parent, bool worldSpace)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object gets a shallow member-by-member copy, so its reference fields stay
            // shared with the original, whereas Unity's Instantiate copies the object's serialized
            // data.
            if (srcGo == null) return (Object)memberwise.Invoke(original, null);

            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(srcGo.transform, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);

            Transform t = copy.transform;
            Vector3 wp = srcGo.transform.position; Quaternion wr = srcGo.transform.rotation;
            if (parent != null)
            {
                t.parentInternal = parent;
                parent.childList.Add(t);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
                else if (worldSpace) { t.position = wp; t.rotation = wr; }
            }
            else
            {
                if (pos.HasValue) { t.localPosition = pos.Value; t.localRotation = rot.Value; }
                else { t.localPosition = wp; t.localRotation = wr; }
                Host.RegisterRoot(copy);
            }
            if (copy.Live) Host.Activated(copy);
            return map[original];
        }

        static GameObject CloneTree(Transform src, Dictionary<Object, Object> map)
        {
            GameObject s = src.gameObject;
            var nt = (Transform)Activator.CreateInstance(src.GetType(), true);
            var g = new GameObject(s.name, nt);
            g.tag = s.tag; g.layer = s.layer; g.isStatic = s.isStatic; g.activeSelfFlag = s.activeSelfFlag;
            nt.CopyLocal(src);
            map[s] = g; map[src] = nt;
            foreach (Component c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(g);
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform ch in src.childList)
            {
                if (ch.gameObject.destroyed) continue;
                GameObject cg = CloneTree(ch, map);
                cg.transform.parentInternal = nt;
                nt.childList.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) SetEnabledRaw((Behaviour)dst, sb.enabled);
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool own = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!own && !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (!own && !Serializable(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
            dst.OnCloned(src);
        }

        static readonly FieldInfo enabledField = typeof(Behaviour).GetField("enabledFlag", BindingFlags.Instance | BindingFlags.NonPublic);
        static void SetEnabledRaw(Behaviour b, bool value) { enabledField.SetValue(b, value); }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == stubs) return true;
            return t.IsSerializable || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 8) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            // A struct is returned as it is, so Object references inside it still point into the
            // original hierarchy, whereas Unity also remaps references held in serialized structs.
            if (t.IsValueType) return v;
            if (t.IsSerializable || t.Assembly == stubs)
            {
                object c = memberwise.Invoke(v, null);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsNotSerialized) f.SetValue(c, CopyValue(f.GetValue(v), map, depth + 1));
                return c;
            }
            return v;
        }
    }
}
