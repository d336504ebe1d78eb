// Stand-in for the Unity engine's object model (no engine here): objects, components, transforms,
// messages and coroutines, driven by the frame loop in StandIn.Host. Only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public enum Space { World = 0, Self = 1 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type type;

		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	public class Object
	{
		internal bool destroyed;
		internal string objectName = "";

		public string name
		{
			get { return this is Component c && c.go != null ? c.go.objectName : objectName; }
			set { if (this is Component c && c.go != null) c.go.objectName = value; else objectName = value; }
		}

		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xIsNull = IsNull(x), yIsNull = IsNull(y);
			return xIsNull || yIsNull ? xIsNull && yIsNull : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) Host.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.go;
			if (go != null) go.transform.root.gameObject.keep = true;
		}

		/// <summary>The first component of the type on an active object, enabled or not, as the engine finds it.</summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed) return c;
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keep;
		private readonly Transform tr;

		/// <summary>
		/// Internal in this stub, so game code cannot construct objects with new, unlike Unity's
		/// public GameObject(string) constructor.
		/// </summary>
		internal GameObject(string name)
		{
			objectName = name ?? "";
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			Host.objects.Add(this);
		}

		public Transform transform { get { return tr; } }

		public GameObject gameObject { get { return this; } }

		public string tag { get; set; } = "Untagged";

		public int layer { get; set; }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && (tr.par == null || tr.par.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool wasActive = activeInHierarchy;
			active = value;
			if (wasActive != activeInHierarchy) Host.ActivationChanged(this, !wasActive);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type)
		{
			return Typed(components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToList(), type);
		}

		public Component[] GetComponentsInChildren(Type t)
		{
			List<Component> found = new List<Component>();
			Collect(this, t, found);
			return Typed(found, t);
		}

		internal static Component[] Typed(List<Component> found, Type t)
		{
			Array result = Array.CreateInstance(t, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Component[])result;
		}

		private static void Collect(GameObject go, Type t, List<Component> found)
		{
			if (!go.activeInHierarchy) return;
			found.AddRange(go.GetComponents(t));
			foreach (Transform child in go.tr.children) Collect(child.go, t, found);
		}

		/// <summary>
		/// The options argument is ignored in this stub. Unity logs an error under RequireReceiver
		/// when no component has the method.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed) Host.Call(c, methodName, value, true);
			}
		}

		public Animation animation { get { return GetComponent<Animation>(); } }

		public Camera camera { get { return GetComponent<Camera>(); } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public static GameObject Find(string name)
		{
			return Host.objects.FirstOrDefault(g => !g.destroyed && g.objectName == name && g.activeInHierarchy);
		}

		public static GameObject FindWithTag(string tag)
		{
			return Host.objects.FirstOrDefault(g => !g.destroyed && g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.objects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started, enableSent;

		internal object MemberwiseCopy() { return MemberwiseClone(); }

		public GameObject gameObject { get { return go; } }

		public Transform transform { get { return go.transform; } }

		public string tag { get { return go.tag; } set { go.tag = value; } }

		public bool CompareTag(string tag) { return go.CompareTag(tag); }

		public Component GetComponent(Type type) { return go.GetComponent(type); }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }

		public Component[] GetComponents(Type type) { return go.GetComponents(type); }

		public T[] GetComponents<T>() where T : Component { return go.GetComponents(typeof(T)).Cast<T>().ToArray(); }

		public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			go.SendMessage(methodName, value, options);
		}

		public Camera camera { get { return go.GetComponent<Camera>(); } }

		public Collider collider { get { return go.GetComponent<Collider>(); } }

		public GUIText guiText { get { return go.GetComponent<GUIText>(); } }

		public GUITexture guiTexture { get { return go.GetComponent<GUITexture>(); } }

		public HingeJoint hingeJoint { get { return go.GetComponent<HingeJoint>(); } }

		public Light light { get { return go.GetComponent<Light>(); } }

		public ParticleSystem particleSystem { get { return go.GetComponent<ParticleSystem>(); } }

		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }

		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && go != null && go.activeInHierarchy) Host.EnableChanged(this, value);
			}
		}

		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public MonoBehaviour() { }

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.Start(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			return Host.Start(this, (IEnumerator)Host.Call(this, methodName, null, false));
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float resumeAt;
		internal int resumeFrame;
		internal bool fixedWait, done;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate
	{
		public WaitForFixedUpdate() { }
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return exists != null; }
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform par;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }

		public Quaternion localRotation { get { return lr; } set { lr = value; } }

		public Vector3 localScale { get { return ls; } set { ls = value; } }

		/// <summary>
		/// Internal in this stub, like root, TransformPoint and InverseTransformPoint below. Unity
		/// makes all four public on Transform.
		/// </summary>
		internal Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }

		internal Transform root { get { return par == null ? this : par.root; } }

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = lp + lr * Vector3.Scale(ls, p);
			return par == null ? local : par.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = par == null ? p : par.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(lr) * (local - lp);
			return new Vector3(ls.x == 0f ? 0f : v.x / ls.x, ls.y == 0f ? 0f : v.y / ls.y, ls.z == 0f ? 0f : v.z / ls.z);
		}

		public Vector3 position
		{
			get { return par == null ? lp : par.TransformPoint(lp); }
			set { lp = par == null ? value : par.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent { get { return par; } set { SetParent(value, true); } }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool wasActive = go.activeInHierarchy;
			par?.children.Remove(this);
			par = parent;
			par?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 parentScale = par == null ? Vector3.one : par.lossyScale;
				ls = new Vector3(parentScale.x == 0f ? 0f : scale.x / parentScale.x, parentScale.y == 0f ? 0f : scale.y / parentScale.y, parentScale.z == 0f ? 0f : scale.z / parentScale.z);
			}
			if (wasActive != go.activeInHierarchy) Host.ActivationChanged(go, !wasActive);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.go.destroyed && c.go.objectName == part);
				if (t == null) return null;
			}
			return t;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}
}
