using StandIn;
using UnityEngine;
using Xunit;

// Jobs 36-40: the puzzle framework and puzzles 2, 4, 5 and 6.
public class PuzzleTests : Scene
{
	private GameController game;
	private GameObject player;

	// The level's GameController and VirtualJoystick, and the player south of the puzzle.
	private void Level()
	{
		I18nTextLoader.SetLanguage(0);
		game = Host.Add<GameController>(Make("GameController", tag: "GameController"));
		Host.Add<VirtualJoystick>(Make("VirtualJoystick")).actionButtons = new ActionButton[0];
		player = Make("Player", new Vector3(0f, 0f, -10f), "Player");
		Host.Box(player, Vector3.one);
	}

	// A trigger that confirms once a collider with the tag stands in it.
	private static ConfirmCollision Spot(Vector3 at, string tag = "Player", Transform parent = null)
	{
		GameObject go = Make("Spot", at, parent: parent);
		Host.Box(go, Vector3.one * 0.5f, true);
		ConfirmCollision c = Host.Add<ConfirmCollision>(go);
		c.colliderTag = tag;
		return c;
	}

	private static PuzzleController Puzzle(ConfirmCollision enter, params ConfirmCollision[] solutions)
	{
		PuzzleController p = Host.Add<PuzzleController>(Make("Puzzle"));
		p.checkEnterCollision = new[] { enter };
		p.checkSolutions = solutions;
		return p;
	}

	// A script that, once enabled, shows the object.
	private static EnableOrDisable Shows(GameObject target)
	{
		EnableOrDisable s = Host.Add<EnableOrDisable>(Make("Script"));
		s.@event = ActivationEvent.OnEnable;
		s.enableGameObjects = new[] { target };
		s.enabled = false;
		target.SetActive(false);
		return s;
	}

	private void Walk(Vector3 to)
	{
		player.transform.position = to;
		Host.Run(0.04f);
	}

	// ---- job 36: the puzzle framework ----

	[Fact]
	public void PlayerEntersLeavesAndSolvesAPuzzleAsItsCounterShows()
	{
		Level();
		PuzzleController puzzle = Puzzle(Spot(Vector3.zero), Spot(new Vector3(5f, 0f, 0f)), Spot(new Vector3(10f, 0f, 0f)));
		puzzle.enterScript = Shows(Make("PuzzleView"));
		puzzle.leaveScript = Shows(Make("Hint"));
		puzzle.solvedScript = Shows(Make("Door"));
		PuzzleSolutionCount count = Host.Add<PuzzleSolutionCount>(Make("Count"));
		count.puzzleController = puzzle;
		count.textGUI = Host.Add<GUIText>(count.gameObject);
		count.textId = 3;
		Host.Step();
		Assert.Equal("Options: 0 / 2", count.textGUI.text);
		Assert.False(puzzle.IsStarted());

		Walk(Vector3.zero);
		Assert.True(puzzle.IsStarted() && puzzle.enterScript.enabled && !puzzle.leaveScript.enabled);
		Assert.Same(puzzle, game.GetPuzzleController());
		Host.Press("Cancel");
		Host.Step();
		Assert.True(!puzzle.IsStarted() && !puzzle.enterScript.enabled && puzzle.leaveScript.enabled);
		Assert.Null(game.GetPuzzleController());

		Walk(new Vector3(5f, 0f, 0f));
		Assert.Equal("Options: 1 / 2", count.textGUI.text);
		Assert.True(puzzle.enabled);
		Walk(new Vector3(10f, 0f, 0f));
		Assert.Equal("Options: 2 / 2", count.textGUI.text);
		Assert.True(puzzle.solvedScript.enabled && GameObject.Find("Door") != null);
		Assert.False(puzzle.enabled);
	}

	[Fact]
	public void EnteringASolvedPuzzleIsIgnoredAndItsOtherScriptsAndCounterAreOptional()
	{
		Level();
		// The entry is also the solution, so both confirm in the same frame.
		ConfirmCollision spot = Spot(Vector3.zero);
		PuzzleController puzzle = Puzzle(spot, spot);
		puzzle.enterScript = Shows(Make("PuzzleView"));
		PuzzleSolutionCount noText = Host.Add<PuzzleSolutionCount>(Make("NoText"));
		noText.puzzleController = puzzle;
		PuzzleSolutionCount noPuzzle = Host.Add<PuzzleSolutionCount>(Make("NoPuzzle"));
		noPuzzle.textGUI = Host.Add<GUIText>(noPuzzle.gameObject);
		Walk(Vector3.zero);
		Assert.False(puzzle.IsStarted() || puzzle.enabled);
		Assert.Null(game.GetPuzzleController());
		Assert.Null(GameObject.Find("PuzzleView"));
		Assert.False(noText.gameObject.activeSelf || noPuzzle.gameObject.activeSelf);
	}

	// ---- job 40: puzzle 6, the letter wheel ----

	private Puzzle6Wheel Wheel(float correctRotation)
	{
		Level();
		ConfirmCollision enter = Spot(Vector3.zero);
		Puzzle6Wheel wheel = Host.Add<Puzzle6Wheel>(Make("Wheel"));
		wheel.mockCollision = Host.Add<ConfirmCollision>(wheel.gameObject);
		wheel.puzzleController = Puzzle(enter, wheel.mockCollision);
		wheel.enterPuzzleCollision = enter;
		wheel.mainCamera = Host.Add<Camera>(Make("MainCamera", tag: "MainCamera"));
		wheel.cam = Host.Add<Camera>(Make("PuzzleCamera"));
		wheel.cam.gameObject.SetActive(false);
		wheel.helpText = Host.Add<GUIText>(Make("Help"));
		wheel.helpText.text = "X?Y";
		wheel.helpTextLetterPos = 1;
		wheel.wheelLetters = "ABCDEF";
		wheel.correctRotation = correctRotation;
		wheel.timeInterval = 0.5f;
		Host.SetAxis("Vertical", -1f);
		return wheel;
	}

	[Fact]
	public void TurningTheWheelToTheRightLetterSolvesPuzzle6()
	{
		Puzzle6Wheel wheel = Wheel(120f);
		Host.Run(0.2f);
		Assert.Equal("X?Y", wheel.helpText.text);
		Walk(Vector3.zero);
		Host.Step();
		Assert.Equal("XBY", wheel.helpText.text);
		Assert.Equal(1, wheel.curWheelLetterIdx);
		Assert.True(wheel.cam.gameObject.activeSelf && !wheel.mainCamera.gameObject.activeSelf);

		Host.Run(2f);
		Assert.Equal("XCY", wheel.helpText.text);
		Assert.InRange(Quaternion.Angle(wheel.transform.localRotation, Quaternion.Euler(120f, 0f, 0f)), 0f, 0.01f);
		Assert.True(wheel.mockCollision.confirm);
		Assert.False(wheel.puzzleController.enabled || wheel.cam.gameObject.activeSelf);
		Assert.True(wheel.mainCamera.gameObject.activeSelf);
	}

	[Fact]
	public void TheWheelTakesOneStepPerTurnAndNoneOnceThePlayerLeaves()
	{
		Puzzle6Wheel wheel = Wheel(300f);
		Walk(Vector3.zero);
		Host.Step();
		Host.Run(0.4f);
		Assert.Equal(1, wheel.curWheelLetterIdx);
		Host.Press("Cancel");
		Host.Run(1f);
		Assert.Equal(1, wheel.curWheelLetterIdx);
		Assert.InRange(Quaternion.Angle(wheel.transform.localRotation, Quaternion.Euler(60f, 0f, 0f)), 0f, 0.01f);
		Assert.True(!wheel.cam.gameObject.activeSelf && wheel.mainCamera.gameObject.activeSelf);
	}
}
