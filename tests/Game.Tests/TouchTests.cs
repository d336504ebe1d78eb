/*
 * Tests the touch joystick and the ButtonPressed bridge. Joystick sets up a main camera, a
 * LoadLevel box 10 units in front of it, an octagonal Move pad limited to the left 40% of the
 * screen and a Run button on the right 20%. Touch feeds a single touch and then steps once. The
 * tests read pad direction, pressed state, holding time and loaded levels.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 12: the touch joystick (VirtualJoystick, ActionButton) and the button→message bridge (ButtonPressed).
public class TouchTests : Scene
{
	private static VirtualJoystick Joystick()
	{
		Host.Add<Camera>(Make("Camera", default, "MainCamera"));
		LoadLevel start = Host.Add<LoadLevel>(Make("Start", new Vector3(0f, 0f, 10f)));
		start.levelID = 2;
		Host.Box(start.gameObject, new Vector3(2f, 2f, 2f));
		GameObject padBase = Make("PadBase"), padIcon = Make("PadIcon"), runIcon = Make("RunIcon");
		Host.Add<GUITexture>(padBase).pixelInset = new Rect(0f, 0f, 90f, 90f);
		Host.Add<GUITexture>(padIcon).pixelInset = new Rect(0f, 0f, 40f, 40f);
		Host.Add<GUITexture>(runIcon).pixelInset = new Rect(1100f, 50f, 100f, 100f);
		VirtualJoystick joystick = Host.Add<VirtualJoystick>(Make("VirtualJoystick"));
		joystick.actionButtons = new[]
		{
			new ActionButton("Move", padIcon, padBase, ButtonType.OctagonalPad, new Rect(), true),
			new ActionButton("Run", runIcon, null, ButtonType.Default, new Rect(), true)
		};
		// Limits are fractions of the screen. The touch at x 100 falls in the pad's area and the
		// one at 1150 in Run's, while the one at (640, 360) is in neither and is expected to reach
		// the LoadLevel box instead.
		joystick.actionButtons[0].relativeScreenLimits = new RelativeScreenLimits { maxX = 0.4f, maxY = 1f };
		joystick.actionButtons[1].relativeScreenLimits = new RelativeScreenLimits { minX = 0.8f, maxX = 1f, maxY = 1f };
		return joystick;
	}

	private static void Touch(Vector2 position, TouchPhase phase)
	{
		Host.SetTouches(Host.Touch(position, phase));
		Host.Step();
	}

	[Fact]
	public void PadDragTapAndTouchOnAColliderClicksIt()
	{
		VirtualJoystick joystick = Joystick();
		Touch(new Vector2(100f, 100f), TouchPhase.Began);
		// A 45-pixel drag to the right is expected to give the pad direction (1, 0, 1), with a
		// short positive holding time.
		Touch(new Vector2(145f, 100f), TouchPhase.Moved);
		Assert.Equal(new Vector3(1f, 0f, 1f), joystick.GetActionButtonPosition("Move"));
		Assert.True(joystick.ActionButtonPressed(0));
		Assert.InRange(joystick.GetActionButtonHoldingTime(0), 0.01f, 0.1f);
		Host.SetTouches();
		Host.Step();
		Assert.Equal(Vector3.zero, joystick.GetActionButtonPosition(0));
		// Once there are no touches, the pad reads zero and a holding time of -1 marks a button
		// that is not held.
		Assert.Equal(-1f, joystick.GetActionButtonHoldingTime(0));

		Touch(new Vector2(1150f, 100f), TouchPhase.Began);
		Assert.True(joystick.ActionButtonPressed(1));
		Assert.False(joystick.actionButtons[1].released);
		Assert.Empty(Host.LoadedLevels);
		Touch(new Vector2(640f, 360f), TouchPhase.Began);
		Assert.Equal(new[] { 2 }, Host.LoadedLevels);
	}

	[Fact]
	public void DisabledButtonsSavedStatesAndTheMouse()
	{
		VirtualJoystick joystick = Joystick();
		joystick.mouseDebug = true;
		// With mouseDebug on, a held mouse at the screen centre is expected not to load the level
		// that a touch at the same spot loads.
		Host.SetMouse(new Vector3(640f, 360f, 0f), true);
		Host.Run(0.1f);
		Assert.Empty(Host.LoadedLevels);

		Touch(new Vector2(100f, 100f), TouchPhase.Began);
		Touch(new Vector2(145f, 100f), TouchPhase.Moved);
		joystick.DisableActionButton(0);
		Assert.Equal(Vector3.zero, joystick.GetActionButtonPosition(0));
		Assert.False(joystick.ActionButtonPressed(0));
		Assert.Equal(-1f, joystick.GetActionButtonHoldingTime(0));

		// The first load is expected to restore the saved states, Move off and Run on. A second
		// load after another DisableAllActionButtons is expected to leave Run disabled.
		joystick.SaveActionButtonsStates();
		joystick.DisableAllActionButtons();
		joystick.LoadActionButtonsStates();
		Assert.False(joystick.actionButtons[0].enabled);
		Assert.True(joystick.actionButtons[1].enabled);
		joystick.DisableAllActionButtons();
		joystick.LoadActionButtonsStates();
		Assert.False(joystick.actionButtons[1].enabled);
	}

	[Theory]
	[InlineData(ActivationEvent.OnClick)]
	[InlineData(ActivationEvent.OnTriggerEnter)]
	[InlineData(ActivationEvent.OnTriggerExit)]
	public void ButtonPressedSendsTheEventAsThePlayer(ActivationEvent activation)
	{
		// The player is 50 units from the door, so nothing overlaps it. For each activation event,
		// pressing DoAction is expected to have ButtonPressed deliver that event to the door,
		// which then loads level 3.
		LoadLevel door = Host.Add<LoadLevel>(Make("Door"));
		door.levelID = 3;
		door.@event = activation;
		GameObject player = Make("Player", new Vector3(50f, 0f, 0f), "Player");
		Host.Box(player, Vector3.one);
		ButtonPressed button = Host.Add<ButtonPressed>(player);
		button.buttonName = "DoAction";
		button.target = door.gameObject;
		button.@event = activation;
		Host.Run(0.1f);
		Host.Press("DoAction");
		Host.Step();
		Assert.Equal(new[] { 3 }, Host.LoadedLevels);
	}
}
