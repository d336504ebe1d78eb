// Stand-in for the Unity engine's GUI (no engine here): the legacy GUIText / GUITexture, the
// immediate-mode GUI (a button answers whether the host clicked the control with that text or
// texture, a slider takes the value the host dragged it to; labels are recorded; nothing is
// drawn) and the uGUI controls, which keep their values.
using System;
using StandIn;

namespace UnityEngine
{
	public sealed class GUISkin : Object { }

	public sealed class GUIText : Behaviour
	{
		public Color color { get; set; } = Color.white;

		public int fontSize { get; set; }

		public string text { get; set; }

		public Vector2 pixelOffset { get; set; }
	}

	public sealed class GUITexture : Behaviour
	{
		public Color color { get; set; } = Color.gray;

		public Rect pixelInset { get; set; }

		public Texture texture { get; set; }

		/// <summary>The inset placed at the object's position, which is given in screen fractions.</summary>
		public Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Rect r = pixelInset;
			return new Rect(p.x * Screen.width + r.x, p.y * Screen.height + r.y, r.width, r.height);
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static bool enabled { get; set; } = true;

		public static GUISkin skin { get; set; }

		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		internal static void Reset()
		{
			enabled = true;
			skin = null;
			matrix = Matrix4x4.identity;
		}

		private static bool Clicked(string text) { return enabled && text != null && Host.clicks.Contains(text); }

		public static bool Button(Rect position, string text) { return Clicked(text); }

		public static bool Button(Rect position, Texture image) { return image != null && Clicked(image.name); }

		public static bool Toggle(Rect position, bool value, string text) { return Clicked(text) ? !value : value; }

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			if (Host.slides.TryGetValue(Host.slidersDrawn++, out float dragged) && enabled) value = dragged;
			return Mathf.Clamp(value, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
		}

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int i = Array.FindIndex(texts, Clicked);
			return i >= 0 ? i : selected;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Host.Labels.Add(text);
			func(id);
			return clientRect;
		}

		public static void Box(Rect position, string text) { Host.Labels.Add(text); }

		public static void Label(Rect position, string text) { Host.Labels.Add(text); }
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			Vector3 pivot = new Vector3(pivotPoint.x, pivotPoint.y, 0f);
			Matrix4x4 m = Matrix4x4.Mul(Matrix4x4.Translate(pivot), Matrix4x4.Mul(Matrix4x4.Scale(new Vector3(scale.x, scale.y, 1f)), Matrix4x4.Translate(-pivot)));
			GUI.matrix = Matrix4x4.Mul(m, GUI.matrix);
		}
	}
}

namespace UnityEngine.UI
{
	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public class Scrollbar : Selectable
	{
		public float value { get; set; }
	}

	public class Text : Behaviour
	{
		public string text { get; set; }
	}
}
