// Stand-in for the Unity engine's animation, sound, camera, light, particle and render settings
// (no engine here): clips play for their length and cross-fade or queue by name, sounds play for
// their clip's length, the camera projects points for real; nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public sealed class AnimationClip : Object
	{
		internal float clipLength;

		public float length { get { return clipLength; } }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal readonly Animation owner;
		internal readonly AnimationClip clip;
		internal bool playing;
		internal float startTime;
		internal readonly List<Transform> mixing = new List<Transform>();

		internal AnimationState(Animation owner, AnimationClip clip)
		{
			this.owner = owner;
			this.clip = clip;
		}

		internal string name { get { return clip.name; } }

		public float length { get { return clip.length; } }

		public float speed { get; set; } = 1f;

		public int layer { get; set; }

		public void AddMixingTransform(Transform mix) { mixing.Add(mix); }

		internal bool Running
		{
			get { return playing && (speed == 0f || Time.time - startTime < length / Mathf.Abs(speed)); }
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		internal List<AnimationState> states = new List<AnimationState>();
		private readonly List<AnimationState> queue = new List<AnimationState>();

		internal void CopyStates(Animation from)
		{
			states = from.states.Select(s => new AnimationState(this, s.clip) { speed = s.speed, layer = s.layer }).ToList();
		}

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

		public bool Play() { return states.Count > 0 && Play(states[0].name); }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states)
			{
				if (mode == PlayMode.StopAll || s.layer == state.layer) s.playing = false;
			}
			queue.Clear();
			state.playing = true;
			state.startTime = Time.time;
			return true;
		}

		public void CrossFade(string animation) { Play(animation, PlayMode.StopSameLayer); }

		/// <summary>
		/// The fadeLength argument is ignored in this stub, so the clip switches at once, unlike
		/// Unity, which blends the clips over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation, PlayMode.StopSameLayer); }

		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			AnimationState state = this[animation];
			if (state == null) return null;
			if (queue == QueueMode.PlayNow || !states.Any(s => s.Running)) Play(animation, PlayMode.StopAll);
			else this.queue.Add(state);
			return state;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.Running;
		}

		public void Stop()
		{
			foreach (AnimationState s in states) s.playing = false;
			queue.Clear();
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null) state.playing = false;
		}

		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		/// <summary>Starts the next queued clip once the others have finished.</summary>
		internal static void UpdateAll()
		{
			foreach (GameObject go in Host.objects.ToArray())
			{
				Animation animation = go.destroyed ? null : go.GetComponent<Animation>();
				if (animation == null || animation.queue.Count == 0 || animation.states.Any(s => s.Running)) continue;
				AnimationState next = animation.queue[0];
				animation.queue.RemoveAt(0);
				foreach (AnimationState s in animation.states) s.playing = false;
				next.playing = true;
				next.startTime = Time.time;
			}
		}
	}

	public sealed class AudioClip : Object
	{
		internal float clipLength;

		public float length { get { return clipLength; } }
	}

	public sealed class AudioSource : Behaviour
	{
		private float startTime;
		private bool playing;
		internal AudioClip lastOneShot;

		/// <summary>
		/// The setter is internal in this stub, unlike Unity, where game code can assign
		/// AudioSource.clip.
		/// </summary>
		public AudioClip clip { get; internal set; }

		public float volume { get; set; } = 1f;

		public bool isPlaying { get { return playing && clip != null && Time.time - startTime < clip.length; } }

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop() { playing = false; }

		/// <summary>
		/// This stub only records the clip in lastOneShot and plays nothing; the overload below
		/// also ignores volumeScale. Unity plays the clip once, scaled by that volume.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }

		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class ParticleSystem : Component
	{
		private Particle[] particles = new Particle[0];

		public struct Particle
		{
			public Vector3 position { get; set; }

			public float rotation { get; set; }

			public Vector3 axisOfRotation { get; set; }
		}

		internal bool isPlaying;

		public bool loop { get; set; } = true;

		public float duration { get; internal set; } = 5f;

		public int maxParticles { get; internal set; } = 1000;

		/// <summary>
		/// Only a flag is set here and no particles are ever emitted, unlike Unity. GetParticles
		/// returns only what SetParticles stored.
		/// </summary>
		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }

		public void Clear() { particles = new Particle[0]; }

		public int GetParticles(Particle[] particles)
		{
			int count = Math.Min(particles.Length, this.particles.Length);
			Array.Copy(this.particles, particles, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			this.particles = particles.Take(size).ToArray();
		}
	}

	public enum LightRenderMode { Auto = 0, ForcePixel = 1, ForceVertex = 2 }

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;

		public LightRenderMode renderMode { get; set; }
	}

	public class Renderer : Component
	{
		/// <summary>
		/// Here true whenever the object is active in the hierarchy, unlike Unity, where it means
		/// some camera renders the object.
		/// </summary>
		public bool isVisible { get { return go.activeInHierarchy; } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class Texture : Object { }

	public sealed class Texture2D : Texture { }

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				return Host.objects.Where(g => !g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

		public Color backgroundColor { get; set; }

		public float farClipPlane { get; set; } = 1000f;

		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float pixelHeight { get { return Screen.height; } }

		public float pixelWidth { get { return Screen.width; } }

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfWidth = halfHeight * pixelWidth / pixelHeight;
			Transform t = transform;
			return t.position + t.forward * position.z + t.right * ((position.x - 0.5f) * 2f * halfWidth) + t.up * ((position.y - 0.5f) * 2f * halfHeight);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog { get; set; }

		public static Color ambientLight { get; set; }

		public static Color fogColor { get; set; }

		public static float fogDensity { get; set; }

		public static float fogEndDistance { get; set; }

		public static float fogStartDistance { get; set; }

		public static FogMode fogMode { get; set; }

		internal static void Reset()
		{
			fog = false;
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			fogColor = Color.gray;
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			fogMode = FogMode.ExponentialSquared;
		}
	}

	public static class QualitySettings
	{
		internal static int level;

		public static int GetQualityLevel() { return level; }

		/// <summary>
		/// This stub only stores the index and ignores applyExpensiveChanges, unlike Unity, which
		/// applies that level's quality settings.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }

		internal static void Reset() { level = 3; }
	}
}
