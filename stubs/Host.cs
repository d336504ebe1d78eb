// Stand-in for the Unity engine's player loop (no engine here): the host that the start and the tests
// use to build a scene's objects, give input and run frames. It calls the scripts' messages in Unity's
// order, runs coroutines, moves rigidbodies, sends trigger and collision messages, destroys objects at
// the end of a frame and loads levels through builders that the host registers. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace StandIn
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<UnityEngine.Object, float>> destroyQueue = new List<KeyValuePair<UnityEngine.Object, float>>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static readonly HashSet<string> clicks = new HashSet<string>();
		internal static readonly Dictionary<int, float> slides = new Dictionary<int, float>();
		internal static int slidersDrawn;
		private static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		private static readonly List<Exception> errors = new List<Exception>();
		private static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static int levelToLoad = -1;
		internal static AsyncOperation pendingAsync;
		private static bool inFrame;

		/// <summary>URLs opened, Quit calls and levels loaded, in order.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static readonly List<int> LoadedLevels = new List<int>();
		public static int QuitCalls;
		/// <summary>Texts that IMGUI Label and Box calls showed during the last frame.</summary>
		public static readonly List<string> Labels = new List<string>();

		/// <summary>A fresh engine: no objects, time at 0, no input; PlayerPrefs are read again from their file.</summary>
		public static void Reset()
		{
			objects.Clear();
			destroyQueue.Clear();
			routines.Clear();
			levels.Clear();
			clicks.Clear();
			slides.Clear();
			contacts.Clear();
			errors.Clear();
			OpenedURLs.Clear();
			LoadedLevels.Clear();
			Labels.Clear();
			QuitCalls = 0;
			levelToLoad = -1;
			pendingAsync = null;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			GUI.Reset();
			RenderSettings.Reset();
			QualitySettings.Reset();
			Screen.Reset();
			AudioListener.volume = 1f;
			Debug.isDebugBuild = false;
			UnityEngine.Random.InitState(0);
			ReloadScripts();
		}

		/// <summary>The scripts' static fields back at their first values, as when the engine loads the scripts for a run.</summary>
		private static void ReloadScripts()
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetReferencedAssemblies().Any(n => n.FullName == typeof(Host).Assembly.FullName)))
			{
				foreach (Type t in a.GetTypes().Where(t => !t.ContainsGenericParameters))
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
					}
					if (t.TypeInitializer == null) continue;
					DynamicMethod init = new DynamicMethod("init", null, Type.EmptyTypes, t, true);
					ILGenerator il = init.GetILGenerator();
					il.Emit(OpCodes.Call, t.TypeInitializer);
					il.Emit(OpCodes.Ret);
					init.Invoke(null, null);
				}
			}
		}

		// ---- building a scene ----

		public static GameObject Create(string name, Transform parent = null, string tag = null)
		{
			GameObject go = new GameObject(name);
			if (tag != null) go.tag = tag;
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>Adds a component, and first those its RequireComponent attributes ask for. Awake runs after the host has
		/// set its fields, as when a scene loads: once the level that a builder makes has loaded, or else at the next frame.</summary>
		public static T Add<T>(GameObject go) where T : Component { return (T)Add(go, typeof(T)); }

		public static Component Add(GameObject go, Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (go.GetComponent(required.type) == null) Add(go, required.type == typeof(Collider) ? typeof(BoxCollider) : required.type);
			}
			Component c = (Component)Activator.CreateInstance(type);
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour) Deserialized(c, 0);
			return c;
		}

		/// <summary>What the engine's serializer leaves in a script from a scene: no null string, array or
		/// serializable class among its public fields.</summary>
		private static object Deserialized(object target, int depth)
		{
			foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(target) != null && !f.FieldType.IsArray) continue;
				object value = f.GetValue(target);
				if (f.FieldType == typeof(string)) value = "";
				else if (f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1)
				{
					Type elementType = f.FieldType.GetElementType();
					Array array = (Array)value ?? Array.CreateInstance(elementType, 0);
					for (int i = 0; i < array.Length; i++)
					{
						if (array.GetValue(i) == null && Plain(elementType) && depth < 7) array.SetValue(Deserialized(New(elementType), depth + 1), i);
					}
					value = array;
				}
				else if (Plain(f.FieldType) && depth < 7) value = Deserialized(New(f.FieldType), depth + 1);
				else continue;
				f.SetValue(target, value);
			}
			return target;
		}

		private static bool Plain(Type t)
		{
			return t.IsClass && t.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t != typeof(string)
				&& !typeof(System.Collections.IEnumerable).IsAssignableFrom(t) && !t.IsAbstract;
		}

		// The serializer uses the parameterless constructor where there is one, and none otherwise.
		private static object New(Type t)
		{
			return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		public static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger = false)
		{
			BoxCollider c = Add<BoxCollider>(go);
			c.size = size;
			c.isTrigger = isTrigger;
			return c;
		}

		public static SphereCollider Sphere(GameObject go, float radius, bool isTrigger = false)
		{
			SphereCollider c = Add<SphereCollider>(go);
			c.radius = radius;
			c.isTrigger = isTrigger;
			return c;
		}

		public static void SetCollider(Collider c, Vector3 center, bool isTrigger)
		{
			c.center = center;
			c.isTrigger = isTrigger;
		}

		public static AnimationClip Clip(string name, float length) { return new AnimationClip { objectName = name, clipLength = length }; }

		/// <summary>Gives an Animation its clips (each a state by the clip's name).</summary>
		public static void AddClips(Animation animation, params AnimationClip[] clips)
		{
			foreach (AnimationClip clip in clips) animation.states.Add(new AnimationState(animation, clip));
		}

		public static AudioClip Sound(string name, float length) { return new AudioClip { objectName = name, clipLength = length }; }

		public static void SetClip(AudioSource source, AudioClip clip) { source.clip = clip; }

		public static Texture2D Texture(string name) { return new Texture2D { objectName = name }; }

		public static GUISkin Skin(string name) { return new GUISkin { objectName = name }; }

		public static AnimationCurve Curve(params float[] timeValuePairs) { return new AnimationCurve(timeValuePairs); }

		public static void SetDuration(ParticleSystem particles, float duration) { particles.duration = duration; }

		/// <summary>Takes an object and its children out of the scene, as a prefab asset: Instantiate copies it; nothing finds, wakes or unloads it.</summary>
		public static GameObject Prefab(GameObject go)
		{
			objects.Remove(go);
			foreach (Transform child in go.transform.children) Prefab(child.go);
			return go;
		}

		/// <summary>Registers the builder that creates a level's objects when that build index is loaded.</summary>
		public static void RegisterLevel(int index, Action build)
		{
			levels[index] = build;
			Application.levelCount = Math.Max(Application.levelCount, index + 1);
		}

		/// <summary>Loads a level now, as the player does at start.</summary>
		public static void LoadLevel(int index)
		{
			levelToLoad = index;
			FinishLoad();
		}

		// ---- settings of the machine ----

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		public static void SetScreen(int width, int height, float dpi = 96f)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}

		public static void SetDebugBuild(bool debug) { Debug.isDebugBuild = debug; }

		public static void SetQualityLevel(int level) { QualitySettings.level = level; }

		// ---- input ----

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		/// <summary>Presses a button for the next frame: down in it, released after it.</summary>
		public static void Press(string button)
		{
			Input.down.Add(button);
			Input.pressed.Add(button);
		}

		/// <summary>Holds a button down (true) or lets it go (false) until changed.</summary>
		public static void Hold(string button, bool held)
		{
			if (held && !Input.held.Contains(button)) Input.down.Add(button);
			if (held) Input.held.Add(button);
			else Input.held.Remove(button);
		}

		public static void PressKey(KeyCode key) { Input.keys.Add(key); }

		public static void SetMouse(Vector3 position, bool leftButton)
		{
			Input.mousePosition = position;
			Input.mouseNext = leftButton;
		}

		public static Touch Touch(Vector2 position, TouchPhase phase) { return new Touch { position = position, phase = phase }; }

		public static void SetTouches(params Touch[] touches) { Input.touches = touches.ToList(); }

		public static void SetAcceleration(Vector3 acceleration) { Input.acceleration = acceleration; }

		public static void SetJoysticks(params string[] names) { Input.joysticks = names; }

		/// <summary>Clicks the IMGUI control with this text (or texture name) at the next OnGUI pass.</summary>
		public static void Click(string text) { clicks.Add(text); }

		/// <summary>Drags the index-th IMGUI slider drawn in the next OnGUI pass (0 for the first) to this value.</summary>
		public static void Slide(int index, float value) { slides[index] = value; }

		// ---- running frames ----

		public static void Step(float dt = 0.02f)
		{
			inFrame = true;
			try
			{
				Time.BeginFrame(dt);
				Input.BeginFrame();
				AwakePending();
				StartPending();
				while (Time.timeScale > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
				{
					Time.BeginFixed();
					Broadcast("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
					Contacts();
					Resume(r => r.fixedWait);
					Time.EndFixed();
				}
				Broadcast("Update");
				Resume(r => !r.fixedWait && r.waitFor == null && Time.time >= r.resumeAt && Time.frameCount >= r.resumeFrame);
				Animation.UpdateAll();
				Broadcast("LateUpdate");
				// The camera has rendered the scene.
				Broadcast("OnRenderObject");
				Labels.Clear();
				slidersDrawn = 0;
				Broadcast("OnGUI");
				clicks.Clear();
				slides.Clear();
				EndOfFrame();
				Input.EndFrame();
			}
			finally
			{
				inFrame = false;
			}
			if (errors.Count > 0)
			{
				Exception first = errors[0];
				errors.Clear();
				ExceptionDispatchInfo.Capture(first).Throw();
			}
		}

		public static void Run(float seconds, float dt = 0.02f)
		{
			int frames = (int)Math.Round(seconds / dt);
			for (int i = 0; i < frames; i++) Step(dt);
		}

		// ---- lifecycle ----

		private static IEnumerable<Component> Live()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray()) if (!c.destroyed) yield return c;
			}
		}

		private static void AwakePending()
		{
			foreach (Component c in Live().ToList()) if (!c.awoken && !c.destroyed && c.go.activeInHierarchy) Wake(c);
		}

		private static void Wake(Component c)
		{
			c.awoken = true;
			if (!(c is MonoBehaviour m)) return;
			Call(m, "Awake", null, false);
			if (m.enabled && !m.destroyed && m.go.activeInHierarchy && !m.enableSent)
			{
				m.enableSent = true;
				Call(m, "OnEnable", null, false);
			}
		}

		private static void StartPending()
		{
			foreach (Component c in Live().ToList())
			{
				if (c is MonoBehaviour m && m.awoken && !m.started && m.enabled && !m.destroyed && m.go.activeInHierarchy)
				{
					m.started = true;
					object result = Call(m, "Start", null, false);
					if (result is IEnumerator routine) Start(m, routine);
				}
			}
		}

		private static void Broadcast(string message)
		{
			foreach (Component c in Live().ToList())
			{
				if (c is MonoBehaviour m && m.started && m.enabled && !m.destroyed && m.go.activeInHierarchy) Call(m, message, null, false);
			}
		}

		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				if (nowActive)
				{
					if (!c.awoken) Wake(c);
					else if (c is MonoBehaviour m && m.enabled && !m.enableSent)
					{
						m.enableSent = true;
						Call(m, "OnEnable", null, false);
					}
				}
				else if (c is MonoBehaviour m)
				{
					routines.RemoveAll(r => r.owner == m);
					if (m.enableSent)
					{
						m.enableSent = false;
						Call(m, "OnDisable", null, false);
					}
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.go.active && !child.go.destroyed) ActivationChanged(child.go, nowActive);
			}
		}

		internal static void EnableChanged(Behaviour b, bool enabled)
		{
			if (!(b is MonoBehaviour m) || m.enableSent == enabled) return;
			m.enableSent = enabled;
			Call(m, enabled ? "OnEnable" : "OnDisable", null, false);
		}

		/// <summary>Wakes what Instantiate or a level load has just made, as the engine does at once.</summary>
		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) if (!c.awoken && !c.destroyed) Wake(c);
			foreach (Transform child in go.transform.children.ToArray()) Awaken(child.go);
		}

		// ---- messages ----

		/// <summary>Calls a script's method by name as the engine does: public or private, with the value when it takes one.</summary>
		internal static object Call(Component target, string name, object value, bool hasValue)
		{
			MethodInfo[] found = Methods(target.GetType(), name);
			MethodInfo withValue = null, parameterless = null;
			foreach (MethodInfo mi in found)
			{
				ParameterInfo[] parameters = mi.GetParameters();
				if (parameters.Length == 0) parameterless = parameterless ?? mi;
				else if (parameters.Length == 1 && hasValue && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value))) withValue = withValue ?? mi;
			}
			MethodInfo chosen = withValue ?? parameterless;
			if (chosen == null) return null;
			try
			{
				return chosen.Invoke(target, chosen == withValue ? new[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException ?? e;
				if (!inFrame) ExceptionDispatchInfo.Capture(inner).Throw();
				errors.Add(inner);
				return null;
			}
		}

		private static MethodInfo[] Methods(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && !mi.IsAbstract && !list.Any(x => x.GetBaseDefinition() == mi.GetBaseDefinition())) list.Add(mi);
				}
			}
			return methods[(type, name)] = list.ToArray();
		}

		internal static void Send(Collider to, string message, object value)
		{
			if (UnityEngine.Object.IsNull(to) || to.go == null || !to.go.activeInHierarchy) return;
			foreach (Component c in to.go.components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed) Call(c, message, value, true);
			}
		}

		// ---- coroutines ----

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			// The engine starts none on an inactive object (it logs an error and returns null).
			if (!owner.go.activeInHierarchy) return null;
			Coroutine co = new Coroutine { owner = owner };
			if (routine == null) { co.done = true; return co; }
			co.stack.Push(routine);
			routines.Add(co);
			Advance(co);
			return co;
		}

		private static void Advance(Coroutine co)
		{
			co.fixedWait = false;
			co.waitFor = null;
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					if (!inFrame) throw;
					errors.Add(e);
					co.stack.Clear();
					break;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.resumeAt = yielded is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
				co.resumeFrame = Time.frameCount + 1;
				co.fixedWait = yielded is WaitForFixedUpdate;
				co.waitFor = yielded as Coroutine;
				if (co.waitFor != null && co.waitFor.done) co.waitFor = null;
				return;
			}
			co.done = true;
			routines.Remove(co);
			// A coroutine waiting for this one goes on at once, in the same frame, as in the engine.
			foreach (Coroutine parent in routines.ToArray())
			{
				if (parent.waitFor == co && !UnityEngine.Object.IsNull(parent.owner)) Advance(parent);
			}
		}

		private static void Resume(Func<Coroutine, bool> ready)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.waitFor != null && co.waitFor.done) co.waitFor = null;
				if (!co.done && routines.Contains(co) && !UnityEngine.Object.IsNull(co.owner) && ready(co)) Advance(co);
			}
		}

		// ---- physics contacts ----

		private static void Contacts()
		{
			List<Collider> all = Live().OfType<Collider>().Where(c => c.enabled && c.DetectsCollisions).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					// Within the engine's default contact offset (0.01), so a body resting on a floor keeps touching it.
					Bounds near = a.bounds;
					near.extents += Vector3.one * 0.01f;
					if (a.go == b.go || !near.Intersects(b.bounds)) continue;
					if (!a.isTrigger && !b.isTrigger && a.AttachedBody == null && b.AttachedBody == null) continue;
					now.Add((a, b));
				}
			}
			foreach ((Collider a, Collider b) in now)
			{
				bool trigger = a.isTrigger || b.isTrigger;
				bool stay = contacts.Contains((a, b));
				string msg = trigger ? (stay ? "OnTriggerStay" : "OnTriggerEnter") : (stay ? "OnCollisionStay" : "OnCollisionEnter");
				Send(a, msg, trigger ? (object)b : new Collision { collider = b });
				Send(b, msg, trigger ? (object)a : new Collision { collider = a });
			}
			foreach ((Collider a, Collider b) in contacts)
			{
				if (now.Contains((a, b))) continue;
				bool trigger = a.isTrigger || b.isTrigger;
				Send(a, trigger ? "OnTriggerExit" : "OnCollisionExit", trigger ? (object)b : new Collision { collider = b });
				Send(b, trigger ? "OnTriggerExit" : "OnCollisionExit", trigger ? (object)a : new Collision { collider = a });
			}
			contacts.Clear();
			contacts.UnionWith(now);
		}

		// ---- end of frame: destroy and level loading ----

		private static void EndOfFrame()
		{
			foreach (KeyValuePair<UnityEngine.Object, float> entry in destroyQueue.ToArray())
			{
				if (entry.Value > Time.time + 1e-5f) continue;
				destroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}
			if (pendingAsync != null && pendingAsync.allowSceneActivation)
			{
				levelToLoad = pendingAsync.level;
				pendingAsync = null;
			}
			if (levelToLoad >= 0) FinishLoad();
		}

		internal static void DestroyNow(UnityEngine.Object obj)
		{
			if (UnityEngine.Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.go);
				bool active = go.activeInHierarchy;
				// Every script gets its OnDisable / OnDestroy while the object's components are still there.
				foreach (Component c in go.components.ToArray()) EndComponent(c, active);
				foreach (Component c in go.components) c.destroyed = true;
				go.transform.par?.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c && !(c is Transform))
			{
				EndComponent(c, c.go.activeInHierarchy);
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		private static void EndComponent(Component c, bool active)
		{
			if (c is MonoBehaviour m)
			{
				if (active && m.enableSent)
				{
					m.enableSent = false;
					Call(m, "OnDisable", null, false);
				}
				if (m.awoken) Call(m, "OnDestroy", null, false);
				// With those started in OnDisable / OnDestroy: a destroyed behaviour runs none.
				routines.RemoveAll(r => r.owner == m);
			}
		}

		private static void FinishLoad()
		{
			int index = levelToLoad;
			levelToLoad = -1;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.par == null && !go.keep) DestroyNow(go);
			}
			destroyQueue.Clear();
			contacts.Clear();
			Application.loadedLevel = index;
			LoadedLevels.Add(index);
			int before = objects.Count;
			if (levels.TryGetValue(index, out Action build)) build();
			foreach (GameObject go in objects.Skip(before).Where(g => g.transform.par == null).ToArray()) Awaken(go);
		}
	}
}
