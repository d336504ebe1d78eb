/*
 * Drives the NextFrame comic slideshow through the test host. The Slideshow helper builds a comic
 * with one hidden image per text ID and a hidden finish object. The tests then turn pages by
 * pressing Confirm, by a swipe or by waiting out the per-frame timer. After each page turn they
 * check which image is active, the caption, the finished flag and which levels were loaded.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Job 7: the comic slideshow that loads the next level behind it.
public class SlideshowTests : Scene
{
	/// <summary>
	/// Frames follow the order of textIDs, and each has exactly one image. Every image and the
	/// finish object start inactive, so any of them found active later was switched on by
	/// NextFrame.
	/// </summary>
	static NextFrame Slideshow(int levelToLoad, float waitUntil, params int[] textIDs)
	{
		Host.Add<GlobalProperties>(Make("GlobalProperties"));
		NextFrame show = Host.Add<NextFrame>(Make("Comic"));
		show.guiTextOutput = Host.Add<GUIText>(Make("Caption"));
		show.onFinishGO = Make("PressStart");
		show.frameList = textIDs.Select(id => new Frame { textID = id, frameImages = new[] { Make("Image" + id) } }).ToArray();
		foreach (GameObject hidden in show.frameList.Select(f => f.frameImages[0]).Append(show.onFinishGO)) hidden.SetActive(false);
		show.levelToLoad = levelToLoad;
		show.waitUntil = waitUntil;
		return show;
	}

	/// <summary>
	/// Reads each frame's single image in frame order, so the array lines up with the textIDs given
	/// to Slideshow.
	/// </summary>
	static bool[] Shown(NextFrame show) { return show.frameList.Select(f => f.frameImages[0].activeSelf).ToArray(); }

	[Fact]
	public void ConfirmTurnsThePagesThenTheNextLevelActivates()
	{
		Host.RegisterLevel(2, () => Make("Labyrinth"));
		NextFrame show = Slideshow(2, 10f, 3, 4, 22);
		Host.Step();
		Assert.Equal(new[] { true, false, false }, Shown(show));
		Assert.Equal("Options", show.guiTextOutput.text);
		Host.Press("Confirm");
		Host.Step();
		Assert.Equal(new[] { false, true, false }, Shown(show));
		Assert.Equal("Credits", show.guiTextOutput.text);
		Host.Press("Confirm");
		Host.Step();
		Host.Press("Confirm");
		Host.Step();
		Assert.True(show.finished);
		Assert.Equal(new[] { false, false, false }, Shown(show));
		Assert.True(show.onFinishGO.activeSelf);
		Assert.Equal("", show.guiTextOutput.text);
		// Finishing alone loads nothing; the level load is expected one step after finished
		// becomes true, which then brings in the Labyrinth object registered for level 2.
		Assert.Empty(Host.LoadedLevels);
		Host.Step();
		Assert.Equal(new[] { 2 }, Host.LoadedLevels);
		Assert.NotNull(GameObject.Find("Labyrinth"));
	}

	[Fact]
	public void OnlyASwipeOrTheTimerTurnsAPageAndNoLevelLoadsBelowZero()
	{
		// A negative levelToLoad is expected never to load anything. With waitUntil 1, the second
		// frame stays 0.5 s without finishing and is finished after 1.1 s. The caption for ID 9999
		// is expected to be empty.
		NextFrame show = Slideshow(-1, 1f, 3, 9999);
		Host.Step();
		// A plain click must not turn the page; half a second later the first frame is still the
		// only one shown, while the 60-pixel drag below does turn it.
		show.SendMessage("OnClick", new Vector2(100f, 100f), SendMessageOptions.DontRequireReceiver);
		Host.Run(0.5f);
		Assert.Equal(new[] { true, false }, Shown(show));
		show.SendMessage("OnDrag", new Vector2(160f, 100f), SendMessageOptions.DontRequireReceiver);
		Host.Run(0.3f);
		Assert.Equal(new[] { false, true }, Shown(show));
		Assert.Equal("", show.guiTextOutput.text);
		Host.Run(0.5f);
		Assert.False(show.finished);
		Host.Run(0.6f);
		Assert.True(show.finished);
		Host.Run(0.5f);
		Assert.Empty(Host.LoadedLevels);
	}
}
