/*
 * Tests HUD scaling by screen height and DPI. ApplyScaleGUIText multiplies font size and offset by
 * a clamped scale, GUIScaler.Begin/End swap the GUI matrix, and MoveGUITexture slides a texture
 * whose inset is scaled the same way. It also checks blink and fade components that drive alpha
 * back and forth. Camera must run before the scripts step, since the screen is read from it.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 11: HUD scaling (GUIScaler and the ApplyScale scripts) and GUI element animation.
public class GuiScaleTests : Scene
{
	private static void Camera(int height, float dpi)
	{
		// Width is taken as a 16:9 ratio of the height.
		Host.SetScreen(height * 16 / 9, height, dpi);
		Host.Add<Camera>(Make("Camera", default, "MainCamera"));
	}

	private static GUIText Label(float minScale, float maxScale)
	{
		GUIText text = Host.Add<GUIText>(Make("Label"));
		text.fontSize = 16;
		text.pixelOffset = new Vector2(5f, 5f);
		ApplyScaleGUIText scaler = Host.Add<ApplyScaleGUIText>(text.gameObject);
		scaler.minScale = minScale;
		scaler.maxScale = maxScale;
		return text;
	}

	[Fact]
	public void HudDoublesOnA960PixelScreenAndSlides()
	{
		Camera(960, 160f);
		GameObject arrow = Make("Arrow");
		Host.Add<GUITexture>(arrow).pixelInset = new Rect(10f, 10f, 64f, 64f);
		MoveGUITexture move = Host.Add<MoveGUITexture>(arrow);
		move.endPosition = new Vector2(100f, 0f);
		move.speed = 2f;
		GUIText label = Label(0f, 5f);
		Host.Step();
		// Doubled at 960 px: inset 10,10,64,64 becomes 20,20,128,128, and font 16 with offset 5
		// becomes 32 with offset 10.
		Assert.Equal(new Rect(20f, 20f, 128f, 128f), arrow.GetComponent<GUITexture>().pixelInset);
		Assert.Equal(32, label.fontSize);
		Assert.Equal(new Vector2(10f, 10f), label.pixelOffset);

		Host.Run(0.6f);
		Assert.True(move.finished);
		// The end point (100, 0) is scaled to (200, 0). Disabling the mover puts the scaled start
		// inset back.
		Assert.Equal(new Rect(200f, 0f, 128f, 128f), arrow.GetComponent<GUITexture>().pixelInset);
		move.enabled = false;
		Assert.Equal(new Rect(20f, 20f, 128f, 128f), arrow.GetComponent<GUITexture>().pixelInset);
	}

	[Theory]
	[InlineData(960, 160f, 0f, 5f, 32, false)]
	[InlineData(960, 400f, 0f, 5f, 40, true)]
	[InlineData(1920, 160f, 0f, 3f, 48, false)]
	[InlineData(240, 96f, 1.5f, 5f, 24, false)]
	[InlineData(480, 96f, 0f, 5f, 16, false)]
	public void ScalesAreClampedAndOnlyScaleWhenAbove1(int height, float dpi, float minScale, float maxScale, int fontSize, bool guiScaled)
	{
		Camera(height, dpi);
		GUIText label = Label(minScale, maxScale);
		Host.Step();
		Assert.Equal(fontSize, label.fontSize);
		GUIScaler.Begin(true, true);
		// With both flags, only the 960 px, 400 dpi row scales, the only row where dpi ≥ 176 and
		// height > 480 both hold.
		Assert.Equal(guiScaled, !GUI.matrix.Equals(Matrix4x4.identity));
		GUIScaler.End();
		Assert.Equal(Matrix4x4.identity, GUI.matrix);
		GUIScaler.Begin(true, false);
		Assert.Equal(dpi >= 176f, !GUI.matrix.Equals(Matrix4x4.identity));
		GUIScaler.End();
		GUIScaler.Begin(false, true);
		Assert.Equal(height > 480, !GUI.matrix.Equals(Matrix4x4.identity));
		GUIScaler.End();
		GUIScaler.Begin(2f);
		GUIScaler.End();
		// End restores the identity matrix after every Begin overload.
		Assert.Equal(Matrix4x4.identity, GUI.matrix);
	}

	[Fact]
	public void BlinkAndFadePingPongTheAlpha()
	{
		GUITexture icon = Host.Add<GUITexture>(Make("Icon"));
		BlinkGUITexture blink = Host.Add<BlinkGUITexture>(icon.gameObject);
		blink.speed = 1f;
		GUIText text = Host.Add<GUIText>(Make("Press start"));
		Host.Add<FadeInOutGUIText>(text.gameObject);
		Host.Run(0.9f);
		// At speed 1, alpha is near 0 at 0.9 s and back near 1 at 1.9 s.
		Assert.InRange(icon.color.a, 0f, 0.2f);
		Assert.InRange(text.color.a, 0f, 0.2f);
		Host.Run(1f);
		Assert.InRange(icon.color.a, 0.8f, 1f);
		Assert.InRange(text.color.a, 0.8f, 1f);
	}
}
