// Stand-in for the UnityScript runtime that the scripts call (no engine here): only the array type
// they use, with the members they call.
using System;
using System.Collections;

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
}
