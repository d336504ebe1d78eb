/*
 * Builds a dialog prefab with a text and three buttons, attaches a CallDialogBox to it, and drives
 * it through clicks, Open, Confirm and Cancel. The tests check which buttons show, what text
 * appears and whether a level load reaches the callback. Caller must run first, because Shown only
 * finds a dialog the caller has already instantiated.
 */
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Job 9: the dialog box that CallDialogBox opens, with its confirm / cancel / info buttons.
public class DialogBoxTests : Scene
{
	private static CallDialogBox Caller(Transform callback)
	{
		GameObject prefab = Make("Dialog");
		DialogBoxController dialog = Host.Add<DialogBoxController>(prefab);
		dialog.uiText = Host.Add<Text>(Make("Text", default, null, prefab.transform));
		dialog.confirmButton = Host.Add<Button>(Make("Confirm", default, null, prefab.transform));
		dialog.cancelButton = Host.Add<Button>(Make("Cancel", default, null, prefab.transform));
		dialog.informationButton = Host.Add<Button>(Make("Ok", default, null, prefab.transform));
		// The info button starts hidden; the infoOnly case expects it shown and the other two
		// hidden.
		dialog.informationButton.gameObject.SetActive(false);
		CallDialogBox caller = Host.Add<CallDialogBox>(Make("Graphics"));
		caller.dialogPrefab = prefab;
		caller.textId = 25;
		caller.callbackTransform = callback;
		// Confirm calls ForceLoad on the callback transform, so the first test can read the loaded
		// level id from Host.LoadedLevels.
		caller.callbackConfirmMethod = "ForceLoad";
		caller.callbackCancelMethod = "Misspelled";
		Host.Add<GlobalProperties>(Make("GlobalProperties"));
		Host.Step();
		return caller;
	}

	private static DialogBoxController Shown()
	{
		// Instantiated copies carry the "(Clone)" suffix, so a null result means no dialog is
		// open.
		GameObject clone = GameObject.Find("Dialog(Clone)");
		return clone == null ? null : clone.GetComponent<DialogBoxController>();
	}

	[Fact]
	public void ConfirmCallsBackAndClosesTheOneDialog()
	{
		LoadLevel restart = Host.Add<LoadLevel>(Make("Restart"));
		restart.levelID = 2;
		CallDialogBox caller = Caller(restart.transform);
		caller.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver);
		Host.Step();
		// A second click while a dialog is up must not leave a second copy, because after one
		// Confirm no clone may remain.
		caller.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver);
		Host.Step();
		DialogBoxController dialog = Shown();
		Assert.Equal("Restart to apply graphics", dialog.uiText.text);
		Assert.True(dialog.confirmButton.gameObject.activeSelf);

		dialog.Confirm();
		Host.Step();
		Assert.Null(Shown());
		Assert.Equal(new[] { 2 }, Host.LoadedLevels);
	}

	[Fact]
	public void InfoDialogAndCancelsWithoutAReceiver()
	{
		LoadLevel restart = Host.Add<LoadLevel>(Make("Restart"));
		CallDialogBox caller = Caller(restart.transform);
		caller.Open();
		Shown().Cancel();
		Host.Step();
		Assert.Null(Shown());
		// Cancel names a method the LoadLevel object does not answer, and the dialog must still
		// close with no level loaded.
		Assert.Empty(Host.LoadedLevels);

		caller.infoOnly = true;
		caller.callbackTransform = null;
		caller.Open();
		DialogBoxController info = Shown();
		Assert.False(info.confirmButton.gameObject.activeSelf);
		Assert.False(info.cancelButton.gameObject.activeSelf);
		Assert.True(info.informationButton.gameObject.activeSelf);
		info.Confirm();
		Host.Step();
		Assert.Null(Shown());
	}
}
