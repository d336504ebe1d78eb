// Stand-in for the Unity engine's Instantiate (no engine here): copies an object, its children and
// their components as the engine's serializer does: a script's public fields are copied, references
// inside the copied hierarchy point at the copies, and "(Clone)" is appended to the name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.go;
			if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CopyObject(source, null, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			}
			copy.objectName = source.objectName + "(Clone)";
			if (place)
			{
				copy.transform.lp = position;
				copy.transform.lr = rotation;
			}
			Host.Awaken(copy);
			return original is Component component ? (Object)map[component] : copy;
		}

		private static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.objectName) { tag = source.tag, layer = source.layer, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.lp = source.transform.lp;
			copy.transform.lr = source.transform.lr;
			copy.transform.ls = source.transform.ls;
			if (parent != null)
			{
				copy.transform.par = parent;
				parent.children.Add(copy.transform);
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component clone = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType()) : (Component)c.MemberwiseCopy();
				clone.go = copy;
				clone.awoken = clone.started = clone.enableSent = false;
				clone.destroyed = false;
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children)
			{
				if (!child.go.destroyed) CopyObject(child.go, copy.transform, map);
			}
			return copy;
		}

		private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			if (to is Behaviour b) b.enabled = ((Behaviour)from).enabled;
			if (to is Animation anim) anim.CopyStates((Animation)from);
			if (!(from is MonoBehaviour)) return;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					// Only public fields are copied in this stub, while Unity also copies private
					// fields marked SerializeField.
					if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(to, Copy(f.GetValue(from), map));
				}
			}
		}

		private static object Copy(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsSerializable && !(value is IEnumerable) && !(value is Delegate))
			{
				object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (!f.IsNotSerialized) f.SetValue(copy, Copy(f.GetValue(value), map));
				}
				return copy;
			}
			// A List<T> ends up shared with the original in this stub, where Unity gives the copy
			// its own list. A value of any other collection type, or of a class that is not
			// serializable, is shared too, where Unity leaves that field as the new script's
			// initializer set it.
			return value;
		}
	}
}
