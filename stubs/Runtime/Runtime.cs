// Stand-in for the UnityScript / Boo runtime that the decompiled scripts call (no engine here):
// only the few members they use; the namespaces that are only imported stay empty.
using System;
using System.Collections;

namespace Boo.Lang
{
	// A namespace is only emitted with a type in it; the scripts import it and use nothing.
	internal static class Imported { }
}

namespace Boo.Lang.Runtime.DynamicDispatching
{
	internal static class Imported { }
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Equality as the scripts mean it: an engine object that was destroyed equals null.</summary>
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs is UnityEngine.Object || rhs is UnityEngine.Object) return (UnityEngine.Object)lhs == (UnityEngine.Object)rhs;
			return Equals(lhs, rhs);
		}

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			return Convert.ChangeType(value, toType);
		}

		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }
	}
}

namespace UnityScript.Lang
{
	/// <summary>UnityScript's growable array.</summary>
	public class Array : CollectionBase
	{
		public Array() { }

		public object this[int index] { get { return InnerList[index]; } }

		public int length { get { return InnerList.Count; } }

		public void Add(object value) { InnerList.Add(value); }

		public int Unshift(object value)
		{
			InnerList.Insert(0, value);
			return InnerList.Count;
		}

		public System.Array ToBuiltin(Type type) { return InnerList.ToArray(type); }
	}

	public static class Extensions
	{
		public static int get_length(System.Array a) { return a.Length; }
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj) { return ((IEnumerable)obj).GetEnumerator(); }

		/// <summary>Writes back an iterated value type; the scripts iterate references, so there is nothing to write.</summary>
		public static void Update(IEnumerator e, object newValue) { }
	}
}
