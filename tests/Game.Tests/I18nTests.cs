/*
 * Checks translated texts and language switching. Several text listeners (a UI Text, a GUIText, a
 * TextMesh and a puzzle counter that reacts by message) are set up in one scene. The tests switch
 * the static loader language and read each text back. The tests also cover unknown ids, reloading
 * the same language, re-enabling a listener, and an index past the last language.
 */
using System;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 8: translated texts loaded from Resources/I18n and switching language.
public class I18nTests : Scene
{
	[Fact]
	public void SetLanguageRewritesEveryListenerAtOnce()
	{
		// The language is a static setting, so the test fixes it before building listeners.
		I18nTextLoader.SetLanguage(0);
		Text options = Host.Add<Text>(Make("Options"));
		Host.Add<I18nUIText>(options.gameObject).textId = 3;
		GUIText credits = Host.Add<GUIText>(Make("Credits"));
		Host.Add<I18nGuiText>(credits.gameObject).textId = 4;
		TextMesh sign = Host.Add<TextMesh>(Make("Sign"));
		sign.text = "authored";
		// No textId is set here, and the TextMesh keeps its authored text across the switch.
		Host.Add<I18nTextMesh>(sign.gameObject);
		// A puzzle counter listens for the language by message (LangUpdated).
		Host.Add<GameController>(Make("GameController"));
		Host.Add<VirtualJoystick>(Make("VirtualJoystick")).actionButtons = new ActionButton[0];
		ConfirmCollision slot = Host.Add<ConfirmCollision>(Make("Slot", new Vector3(5f, 0f, 0f)));
		Host.Box(slot.gameObject, Vector3.one, true);
		PuzzleController puzzle = Host.Add<PuzzleController>(Make("Puzzle"));
		// One solution slot, so the counter shows a total of 1.
		puzzle.checkSolutions = new[] { slot };
		PuzzleSolutionCount counter = Host.Add<PuzzleSolutionCount>(Make("Counter"));
		counter.puzzleController = puzzle;
		counter.textGUI = Host.Add<GUIText>(counter.gameObject);
		counter.textId = 3;
		// The player starts at x -5, away from the slot at x 5. Moving it onto the slot solves the
		// puzzle and turns "0 / 1" into "1 / 1".
		GameObject player = Make("Player", new Vector3(-5f, 0f, 0f), "Player");
		Host.Box(player, Vector3.one);
		Host.Run(0.1f);
		Assert.Equal("Options", options.text);
		Assert.Equal("Credits", credits.text);
		Assert.Equal("Options: 0 / 1", counter.textGUI.text);

		I18nTextLoader.SetLanguage(1);
		Assert.Equal(1, I18nTextLoader.currLang);
		Assert.Equal("Opções", options.text);
		Assert.Equal("Créditos", credits.text);
		Assert.Equal("authored", sign.text);
		credits.text = "edited";
		credits.gameObject.SetActive(false);
		// Re-enabling rewrites the text from the current table, which discards the manual edit.
		credits.gameObject.SetActive(true);
		Assert.Equal("Créditos", credits.text);
		player.transform.position = slot.transform.position;
		Host.Run(0.1f);
		Assert.Equal("Opções: 1 / 1", counter.textGUI.text);
	}

	[Fact]
	public void LookupsAndReloadsFollowTheLoadersRules()
	{
		Assert.Null(I18nTextLoader.GetI18nText(3));
		Text label = Host.Add<Text>(Make("Label"));
		Host.Add<I18nUIText>(label.gameObject).textId = 999;
		label.text = "authored";
		Host.Step();
		// An id with no entry sets the text to null on the next step, not the authored text.
		Assert.Null(label.text);

		I18nTextLoader.SetLanguage(6);
		Assert.Equal("Настройки", I18nTextLoader.GetI18nText(3));
		Assert.Null(I18nTextLoader.GetI18nText(999));
		label.text = "edited";
		// Setting the language already in use leaves listeners untouched, so the edit survives.
		I18nTextLoader.SetLanguage(6);
		Assert.Equal("edited", label.text);
		// Enabled again, the label shows the table's text: none for this id.
		label.gameObject.SetActive(false);
		label.gameObject.SetActive(true);
		Assert.Null(label.text);

		// Index 7 is past the last language, so 6 is the highest valid index.
		Assert.Throws<IndexOutOfRangeException>(() => I18nTextLoader.SetLanguage(7));
	}
}
