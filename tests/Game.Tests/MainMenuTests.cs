/*
 * Checks the main-menu carousel, market items and the credits and options windows. Menu builds the
 * scene: a joystick with one enabled and one disabled button, a camera and items placed evenly on
 * a circle of radius 10. Each item carries market entries for two platforms. Tests step axis and
 * button input one frame at a time and read the current index, camera yaw, opened URLs, joystick
 * button states and quit calls. The window tests check that opening a window disables the joystick
 * buttons and closing it restores the saved states once.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Jobs 1 and 2: the main-menu carousel, its market item, and the options and credits windows.
public class MainMenuTests : Scene
{
	private VirtualJoystick joystick;
	private MenuController menu;
	private GameObject tips;
	private GameObject[] items;

	/// <summary>The menu scene: settings, a joystick with one enabled and one disabled button, "Tips",
	/// the main camera and the items around it, each a market link "url{i}".</summary>
	private void Menu(int count)
	{
		Host.Add<GlobalProperties>(Make("GlobalProperties"));
		joystick = Host.Add<VirtualJoystick>(Make("VirtualJoystick"));
		// The button states start as {true, false}. Tests compare against this pair to show the
		// states were saved and restored, not simply set to true.
		joystick.actionButtons = new[] { true, false }.Select(on => new ActionButton("b", null, null, ButtonType.Default, new Rect(), on) { relativeScreenLimits = new RelativeScreenLimits() }).ToArray();
		tips = Make("Tips");
		GameObject cam = Make("Camera", tag: "MainCamera");
		Host.Add<Camera>(cam);
		menu = Host.Add<MenuController>(Make("MenuController"));
		menu.speed = 5f;
		menu.cameraTransform = cam.transform;
		menu.virtualJoystick = joystick;
		items = menu.menuItens = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			// Items sit 360/count degrees apart at radius 10. With 4 items, item 1 is at 90°,
			// which matches the camera yaw of 89–91 checked later.
			items[i] = Make("Item" + i, Quaternion.Euler(0f, i * 360f / count, 0f) * new Vector3(0f, 0f, 10f));
			// Only the LinuxPlayer entry yields "url{i}". The WindowsEditor test matches neither
			// entry and opens nothing.
			Host.Add<OpenMarketScreen>(items[i]).markets = new[]
			{
				new MarketInfo { name = "Other", platform = RuntimePlatform.Android, url = "x" },
				new MarketInfo { name = "Store", platform = RuntimePlatform.LinuxPlayer, url = "url" + i }
			};
		}
	}

	/// <summary>
	/// The axis is held for exactly one step and then cleared, so each call is a single press.
	/// </summary>
	private static void Step(string axis, float value)
	{
		Host.SetAxis(axis, value);
		Host.Step();
		Host.SetAxis(axis, 0f);
	}

	private static void Press(string button)
	{
		Host.Press(button);
		Host.Step();
	}

	private bool[] Buttons() { return joystick.actionButtons.Select(b => b.enabled).ToArray(); }

	/// <summary>
	/// DontRequireReceiver lets a click go to objects with no OnClick handler without an error.
	/// </summary>
	private static void Click(Component c) { c.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver); }

	[Fact]
	public void StepRightTurnsTheCameraToTheNextItemAndConfirmOpensItsMarket()
	{
		Menu(4);
		TextMesh label = items[1].GetComponent<OpenMarketScreen>().textMesh = Host.Add<TextMesh>(items[1]);
		Host.Step();
		Assert.True(tips.activeSelf);
		Step("Horizontal", 1f);
		Assert.Equal(1, menu.currentIndex);
		Host.Step();
		Assert.False(tips.activeSelf);
		Host.Run(1f);
		Assert.False(menu.isRotating);
		Assert.InRange(menu.cameraTransform.eulerAngles.y, 89f, 91f);
		Press("Confirm");
		Assert.Equal(new[] { "url1" }, Host.OpenedURLs);
		Assert.Equal("Store", label.text);
	}

	[Fact]
	public void MarketItemWithNoEntryForThePlatformKeepsItsTextAndOpensNothing()
	{
		Host.SetPlatform(RuntimePlatform.WindowsEditor);
		Menu(1);
		TextMesh label = items[0].GetComponent<OpenMarketScreen>().textMesh = Host.Add<TextMesh>(items[0]);
		label.text = "Market";
		Host.Step();
		Press("Confirm");
		Assert.Empty(Host.OpenedURLs);
		Assert.Equal("Market", label.text);
	}

	[Fact]
	public void CarouselSkipsInactiveItemsAndIgnoresInputWhileTurningCancelledOrLocked()
	{
		Menu(4);
		// With item 1 inactive, a step right from 0 lands on 2.
		items[1].SetActive(false);
		Host.Add<ButtonActivationController>(items[3]);
		ButtonActivationController unlock = Host.Add<ButtonActivationController>(items[3]);
		unlock.setToLocked = false;
		unlock.wait = 0.5f;
		Host.Step();
		// Item 0 is inactive while Confirm is pressed, so no market opens.
		items[0].SetActive(false);
		Press("Confirm");
		Assert.Empty(Host.OpenedURLs);
		items[0].SetActive(true);

		Step("Horizontal", 1f);
		Assert.Equal(2, menu.currentIndex);
		Step("Horizontal", 1f);
		Assert.Equal(2, menu.currentIndex); // still turning
		Host.Run(1f);
		menu.CancelRotation();
		Step("Horizontal", 1f);
		Assert.Equal(2, menu.currentIndex); // within 0.25 s of CancelRotation
		Host.Run(0.3f);
		Step("Horizontal", -1f);
		// A step left from 2 skips the inactive item 1 and reaches 0.
		Assert.Equal(0, menu.currentIndex);
		Host.Run(1f);
		Step("Horizontal", -1f);
		// A step left from 0 wraps to the last item, 3.
		Assert.Equal(3, menu.currentIndex);

		Host.Run(1f);
		Press("Confirm"); // item 3 locks the menu now and unlocks it 0.5 s later
		Assert.Equal(new[] { "url3" }, Host.OpenedURLs);
		Host.PressKey(KeyCode.Escape);
		Step("Horizontal", 1f);
		// While locked, neither Escape nor stepping has any effect.
		Assert.Equal(3, menu.currentIndex);
		Assert.Equal(0, Host.QuitCalls);
		Host.Run(0.5f);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		// Once unlocked after 0.5 s, Escape quits.
		Assert.Equal(1, Host.QuitCalls);
	}

	[Fact]
	public void CreditsWindowDisablesTheJoystickUntilConfirmOrItsButton()
	{
		Menu(2);
		MenuCreditsWindow credits = Host.Add<MenuCreditsWindow>(Make("Credits"));
		credits.virtualJoystick = joystick;
		credits.confirmButtonTexture = Host.Texture("ok");
		Host.Step();
		Click(credits);
		Assert.True(credits.show);
		// Opening credits disables every joystick button.
		Assert.Equal(new[] { false, false }, Buttons());
		Host.Step();
		Assert.Contains("Credits", Host.Labels);
		Click(credits); // ignored while shown: the saved states stay
		Press("Confirm");
		Assert.False(credits.show);
		Assert.Equal(new[] { true, false }, Buttons());

		Click(credits);
		// Clicks the drawn confirm button, found by its "ok" texture.
		Host.Click("ok");
		Host.Step();
		Assert.False(credits.show);
		Assert.Equal(new[] { true, false }, Buttons());
	}

	[Fact]
	public void OptionsWindowsLockTheMenuShowTheirPanelAndRestoreTheJoystickOnce()
	{
		Menu(2);
		MenuOptionsCreditsWindow ui = Host.Add<MenuOptionsCreditsWindow>(Make("OptionsItem"));
		ui.virtualJoystick = joystick;
		ui.menuUI = Make("OptionsUI");
		ui.menuUI.SetActive(false);
		MenuOptionsWindow window = Host.Add<MenuOptionsWindow>(Make("OptionsWindow"));
		window.virtualJoystick = joystick;
		// A PauseMenuWindow is present on the window's object without being added here. It holds
		// the shown state and panel.
		PauseMenuWindow pause = window.GetComponent<PauseMenuWindow>();
		Host.Step();

		Click(window);
		Assert.True(pause.show);
		Assert.Equal(PausePanel.OptionsOnly, pause.currentPanel);
		// The options panel disables both joystick buttons while open.
		Assert.Equal(new[] { false, false }, Buttons());
		Host.Step();
		Assert.Contains("Options", Host.Labels);
		Assert.Contains("Language", Host.Labels);
		pause.Hide();
		Host.Step();
		// Hide restores the saved pair.
		Assert.Equal(new[] { true, false }, Buttons());

		Click(window);
		Click(ui); // the options window saved the states first: they are not saved again
		Assert.True(ui.menuUI.activeSelf);
		Step("Horizontal", 1f);
		Assert.Equal(0, menu.currentIndex); // locked
		ui.HideOptionsWindow();
		Assert.False(ui.menuUI.activeSelf);
		Assert.Equal(new[] { true, false }, Buttons());
		Click(ui); // within 0.5 s of closing
		Assert.False(ui.menuUI.activeSelf);
		Host.Step(); // the input reset by closing lasts this frame
		Step("Horizontal", 1f);
		Assert.Equal(1, menu.currentIndex);
		Host.Run(0.5f);
		// Past the 0.5 s guard after closing, a click opens the panel again.
		Click(ui);
		Assert.True(ui.menuUI.activeSelf);
	}
}
