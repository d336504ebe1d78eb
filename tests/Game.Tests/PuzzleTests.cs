/*
 * Tests the puzzle framework and puzzles 2, 4, 5 and 6 by building each setup in code, moving the
 * player or sending clicks and axis input, then stepping time. Level supplies the GameController,
 * the joystick and the walking player wherever a test needs them. Spot makes tagged trigger spots,
 * and Puzzle wires one of them as the entry and the others as solutions of a PuzzleController.
 * Shows makes scripts whose enabling reveals an object. Row, Rings and Board build puzzles 2, 4
 * and 5; Rings keeps its ring, lock and key in fields for the tests that follow it.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Jobs 36-40: the puzzle framework and puzzles 2, 4, 5 and 6.
public class PuzzleTests : Scene
{
	/// <summary>
	/// Set by Level; the tests ask it which puzzle, if any, is active.
	/// </summary>
	private GameController game;
	/// <summary>
	/// Starts at z -10, outside every spot, and moves only through Walk.
	/// </summary>
	private GameObject player;

	// The level's GameController and VirtualJoystick, and the player south of the puzzle.
	private void Level()
	{
		// A language is chosen before any counter looks up its text by textId.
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
		// Only colliders with this tag confirm the spot, so a spot made with "Key" ignores the
		// player.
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
		// The script starts disabled and its target hidden, so enabling the script, through its
		// OnEnable event, is what reveals the target. Tests read .enabled to see which script
		// fired.
		EnableOrDisable s = Host.Add<EnableOrDisable>(Make("Script"));
		s.@event = ActivationEvent.OnEnable;
		s.enableGameObjects = new[] { target };
		s.enabled = false;
		target.SetActive(false);
		return s;
	}

	private static void Click(Component c)
	{
		// SendMessage calls OnClick on every component of the object with a zero screen point;
		// DontRequireReceiver lets objects without the method ignore it.
		c.gameObject.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver);
	}

	private void Walk(Vector3 to)
	{
		player.transform.position = to;
		// A short run after the teleport lets the triggers notice the player's new place.
		Host.Run(0.04f);
	}

	// ---- job 36: the puzzle framework ----

	[Fact]
	public void PlayerEntersLeavesAndSolvesAPuzzleAsItsCounterShows()
	{
		Level();
		// The entry is at the origin and the two solutions are at x 5 and 10, so the counter's
		// total is 2.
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
		// Cancel leaves the puzzle: the enter script turns off, the leave script turns on, and the
		// GameController stops reporting the puzzle.
		Host.Press("Cancel");
		Host.Step();
		Assert.True(!puzzle.IsStarted() && !puzzle.enterScript.enabled && puzzle.leaveScript.enabled);
		Assert.Null(game.GetPuzzleController());

		// Solutions still count after leaving: the first one gives 1 / 2, and the puzzle stays
		// enabled.
		Walk(new Vector3(5f, 0f, 0f));
		Assert.Equal("Options: 1 / 2", count.textGUI.text);
		Assert.True(puzzle.enabled);
		// The second solution completes the puzzle: solvedScript reveals Door, and the controller
		// disables itself.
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
		// Being solved in the same frame as its entry, the puzzle never starts, never registers
		// with the GameController and never shows PuzzleView.
		Assert.False(puzzle.IsStarted() || puzzle.enabled);
		Assert.Null(game.GetPuzzleController());
		Assert.Null(GameObject.Find("PuzzleView"));
		// Each counter that lacks its puzzle or its text is expected to deactivate its own object.
		Assert.False(noText.gameObject.activeSelf || noPuzzle.gameObject.activeSelf);
	}

	// ---- job 40: puzzle 6, the letter wheel ----

	private Puzzle6Wheel Wheel(float correctRotation)
	{
		Level();
		ConfirmCollision enter = Spot(Vector3.zero);
		Puzzle6Wheel wheel = Host.Add<Puzzle6Wheel>(Make("Wheel"));
		// The wheel's own ConfirmCollision is the puzzle's only solution, and the tests expect its
		// confirm to be set once the wheel reaches correctRotation.
		wheel.mockCollision = Host.Add<ConfirmCollision>(wheel.gameObject);
		wheel.puzzleController = Puzzle(enter, wheel.mockCollision);
		wheel.enterPuzzleCollision = enter;
		wheel.mainCamera = Host.Add<Camera>(Make("MainCamera", tag: "MainCamera"));
		wheel.cam = Host.Add<Camera>(Make("PuzzleCamera"));
		// The puzzle camera starts off, and entering the puzzle should swap it with the main
		// camera.
		wheel.cam.gameObject.SetActive(false);
		wheel.helpText = Host.Add<GUIText>(Make("Help"));
		// The current letter is written over index 1, the '?', so letter index 1 gives "XBY".
		wheel.helpText.text = "X?Y";
		wheel.helpTextLetterPos = 1;
		// Six letters at 60 degrees each, as the tests show: 60 degrees reads index 1 (B) and 120
		// reads index 2 (C).
		wheel.wheelLetters = "ABCDEF";
		wheel.correctRotation = correctRotation;
		wheel.timeInterval = 0.5f;
		// Vertical -1 stays held for the whole test as the turning input.
		Host.SetAxis("Vertical", -1f);
		return wheel;
	}

	[Fact]
	public void TurningTheWheelToTheRightLetterSolvesPuzzle6()
	{
		Puzzle6Wheel wheel = Wheel(120f);
		// Before the player arrives, the held input does nothing and the '?' remains.
		Host.Run(0.2f);
		Assert.Equal("X?Y", wheel.helpText.text);
		Walk(Vector3.zero);
		Host.Step();
		Assert.Equal("XBY", wheel.helpText.text);
		Assert.Equal(1, wheel.curWheelLetterIdx);
		Assert.True(wheel.cam.gameObject.activeSelf && !wheel.mainCamera.gameObject.activeSelf);

		// Two more seconds with 0.5 s steps bring the wheel to 120 degrees and letter C. The wheel
		// stops there, confirms the solution, disables the controller and gives the view back to
		// the main camera.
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
		// 0.4 s is shorter than timeInterval 0.5, so the wheel is still at index 1.
		Host.Run(0.4f);
		Assert.Equal(1, wheel.curWheelLetterIdx);
		// After Cancel, a further second of held input adds no step: the wheel stays at 60 degrees
		// (index 1 × 60), and the cameras swap back.
		Host.Press("Cancel");
		Host.Run(1f);
		Assert.Equal(1, wheel.curWheelLetterIdx);
		Assert.InRange(Quaternion.Angle(wheel.transform.localRotation, Quaternion.Euler(60f, 0f, 0f)), 0f, 0.01f);
		Assert.True(!wheel.cam.gameObject.activeSelf && wheel.mainCamera.gameObject.activeSelf);
	}

	// ---- job 37: puzzle 2, a row of blocks ----

	// Four blocks: three fill the row's slots (x = 0..2), one waits outside (x = -2).
	private static Puzzle2AddBlock Row()
	{
		Puzzle2Setup setup = Host.Add<Puzzle2Setup>(Make("Puzzle2"));
		// Four pieces for three inside slots leave one piece over, which Puzzle2Setup puts at
		// outsidePos as freePiece.
		setup.pieces = new Transform[4];
		for (int i = 0; i < 4; i++) setup.pieces[i] = Make("Block" + i).transform;
		// Slot 3, at x 3, is in AddBlock's positions but not in insidePos, and the shift test
		// checks that it stays empty.
		Transform[] slots = new Transform[4];
		for (int i = 0; i < 4; i++) slots[i] = Make("Slot" + i, new Vector3(i, 0f, 0f)).transform;
		setup.insidePos = new[] { slots[0], slots[1], slots[2] };
		setup.outsidePos = Make("Outside", new Vector3(-2f, 0f, 0f)).transform;
		setup.navTargets = new GameObject[0];
		setup.combineChildren = Host.Add<CombineChildren>(setup.gameObject);
		Puzzle2AddBlock add = Host.Add<Puzzle2AddBlock>(Make("AddBlock"));
		add.puzzle2Setup = setup;
		add.positions = slots;
		add.timeInterval = 0.2f;
		// Mouse mode, in which a clicked block becomes the selection; the joystick test changes
		// this only temporarily.
		GlobalProperties.useJoystick = false;
		// One step lets the setup place the pieces before the tests read slot children.
		Host.Step();
		return add;
	}

	[Fact]
	public void ShiftingTheRowBringsTheOutsideBlockToItsEnd()
	{
		Puzzle2AddBlock add = Row();
		Puzzle2Setup setup = add.puzzle2Setup;
		Transform[] slots = add.positions;
		// Each block is recorded by where it starts: the free one outside, and the ones in slots 0
		// and 2.
		Transform outside = setup.freePiece, last = slots[2].GetChild(0), first = slots[0].GetChild(0);
		Assert.Same(setup.outsidePos, outside.parent);
		Assert.All(setup.pieces, p => Assert.False(p.gameObject.activeSelf));

		// A click shifts the row by one: the outside block goes to slot 0, slot 0's block to slot
		// 1, and slot 2's block goes outside as the new freePiece. lockAddBlock holds while the
		// slide runs.
		Click(add);
		Assert.Same(outside, slots[0].GetChild(0));
		Assert.Same(first, slots[1].GetChild(0));
		Assert.Same(last, setup.freePiece);
		Assert.Same(setup.outsidePos, last.parent);
		Assert.True(setup.lockAddBlock);
		// 0.24 s is longer than timeInterval 0.2, so the lock has cleared and the shifted block
		// sits at its slot's centre.
		Host.Run(0.24f);
		Assert.False(setup.lockAddBlock);
		Assert.Equal(Vector3.zero, first.localPosition);

		// The block is now selected: Confirm shifts the row again, one slide at a time.
		for (int i = 0; i < 2; i++)
		{
			Host.Press("Confirm");
			// 0.26 s per press outlasts a slide, so each Confirm starts a fresh shift, and two
			// shifts carry the first outside block from slot 0 to slot 2.
			Host.Run(0.26f);
		}
		Assert.Same(outside, slots[2].GetChild(0));
		Assert.Equal(0, slots[3].childCount);
	}

	[Fact]
	public void NoShiftStartsDuringASlide()
	{
		Puzzle2AddBlock add = Row();
		Transform first = add.positions[0].GetChild(0);
		Click(add);
		// The second click and the held Confirm both come while the first slide holds the lock, so
		// after 0.1 s only one shift has happened.
		Click(add);
		Host.Hold("Confirm", true);
		Host.Run(0.1f);
		Assert.Same(first, add.positions[1].GetChild(0));
	}

	[Fact]
	public void WithTheJoystickAPuzzle2BlockShiftsWithoutASelectionMarker()
	{
		Puzzle2AddBlock add = Row();
		// Set after Row, so the setup itself ran in mouse mode. The finally block restores this
		// static flag so later tests start in mouse mode.
		GlobalProperties.useJoystick = true;
		try
		{
			Transform outside = add.puzzle2Setup.freePiece;
			Click(add);
			Assert.Same(outside, add.positions[0].GetChild(0));
		}
		finally
		{
			GlobalProperties.useJoystick = false;
		}
	}

	// ---- job 38: puzzle 4, rings, a lock and a key ----

	private ClickNRotate ring;
	private Puzzle4Locker locker;
	private PuzzleMoveThruWaypoints key;

	// A ring turned to `turned` whose key slot faces up at 90; a lock that slides from (-4, 0) to the
	// ring at (-2, 0) and locks it there at 90; a key that slides down from (0, 4) through the slot to
	// the core at the centre.
	private void Rings(float turned, float step)
	{
		Camera cam = Host.Add<Camera>(Make("PuzzleCamera"));
		SelectionList selection = Host.Add<SelectionList>(Make("Selection"));
		ring = Host.Add<ClickNRotate>(Make("Ring"));
		// The ring's turn about z; its slot lines up with the key's path only at 90.
		ring.transform.eulerAngles = new Vector3(0f, 0f, turned);
		ring.cam = cam;
		ring.selectionList = selection;
		ring.rotateOnlyMaxAngle = true;
		// rotateOnlyMaxAngle makes each turn one fixed step of maxRotationAngle, so a ring at 120
		// with step 30 lands on 90.
		ring.maxRotationAngle = step;
		Transform slot = Make("Slot", parent: ring.transform).transform;
		// The slot sits 2 units along the ring's local x. Turned 90 about z, that puts it at (0,
		// 2), on the key's line from Out (0, 4) down to Core.
		slot.localPosition = new Vector3(2f, 0f, 0f);
		slot.localRotation = Quaternion.Euler(0f, 90f, 0f);
		Transform[] line = { Make("Out", new Vector3(0f, 4f, 0f)).transform, slot, Make("Core").transform };
		// An Euler x of -90 points forward along +y, the same way as the slot's forward when the
		// ring stands at 90.
		line[0].rotation = line[2].rotation = Quaternion.Euler(-90f, 0f, 0f);

		locker = Host.Add<Puzzle4Locker>(Make("Locker"));
		locker.cam = cam;
		locker.selectionList = selection;
		locker.relativeCenter = ring.transform;
		locker.timeInterval = 0.2f;
		locker.wayPoints = new[] { Make("L0", new Vector3(-4f, 0f, 0f)).transform, Make("L1", new Vector3(-2f, 0f, 0f)).transform };
		// Being the child of a waypoint marks where the lock is; the tests read transform.parent
		// to see which end it reached.
		locker.transform.parent = locker.wayPoints[0];
		// wayPointIndex 1 ties the locking waypoint to this ring, which the lock can hold only at
		// 90 degrees.
		locker.lockablePieces = new[] { new LockablePiece { circle = ring.transform, ableToLockRotation = 90f, keyPos = slot, wayPointIndex = 1 } };
		ring.locker = locker;

		// The Key tag lets a goal spot made with "Key" confirm when the key reaches Core.
		key = Host.Add<PuzzleMoveThruWaypoints>(Make("Key", tag: "Key"));
		Host.Box(key.gameObject, Vector3.one * 0.5f);
		key.cam = cam;
		key.locker = locker;
		key.timeInterval = 0.2f;
		key.wayPoints = line;
		Host.Step();
	}

	// Turns the selected ring by one step.
	private void Turn()
	{
		// The click selects the ring. Vertical is cleared so the key and the lock hold still, and
		// Horizontal is zeroed afterwards so no further turn follows.
		Click(ring);
		Host.SetAxis("Vertical", 0f);
		Host.SetAxis("Horizontal", 1f);
		Host.Run(0.2f);
		Host.SetAxis("Horizontal", 0f);
	}

	[Fact]
	public void TurningTheRingLetsTheKeyThroughAndTheLockHoldsTheRing()
	{
		Rings(120f, 30f);
		ConfirmCollision goal = Spot(Vector3.zero, "Key");
		goal.gameObject.layer = 2;
		Turn();
		Assert.InRange(ring.transform.eulerAngles.z, 89.9f, 90.1f);
		// Vertical -1 now drives the key down through the aligned slot to Core within a second.
		Host.SetAxis("Vertical", -1f);
		Host.Run(1f);
		Assert.Same(key.wayPoints[2], key.transform.parent);
		Assert.True(goal.confirm);

		// The click selects the lock, and with Vertical still -1 it slides to waypoint 1. After
		// that the next Turn must leave the ring at 90.
		Click(locker);
		Host.Run(0.4f);
		Assert.Same(locker.wayPoints[1], locker.transform.parent);
		Turn();
		Assert.InRange(ring.transform.eulerAngles.z, 89.9f, 90.1f);
	}

	[Fact]
	public void TheLockMovesOnlyWithTheRingAlignedAndStopsAtItsEnds()
	{
		Rings(95f, 5f);
		// A wall on layer 0 keeps the key out.
		Host.Box(Make("Wall", new Vector3(0f, 3f, 0f)), Vector3.one * 0.5f);
		// At 95 the ring is out of line, so the lock stays at waypoint 0 despite the input.
		Click(locker);
		Host.SetAxis("Vertical", -1f);
		Host.Run(0.3f);
		Assert.Same(locker.wayPoints[0], locker.transform.parent);
		// One 5 degree step brings the ring to 90. Turn also clears Vertical, so the key stays
		// put.
		Turn();
		Click(locker);
		// Pushing the lock towards waypoint 0, the end where it already is, leaves it there.
		Host.SetAxis("Vertical", 1f);
		Host.Run(0.3f);
		Assert.Same(locker.wayPoints[0], locker.transform.parent);
		// Vertical -1 carries the lock to waypoint 1 and stops it there; the wall has kept the key
		// at Out the whole time.
		Host.SetAxis("Vertical", -1f);
		Host.Run(0.5f);
		Assert.Same(locker.wayPoints[1], locker.transform.parent);
		Assert.Same(key.wayPoints[0], key.transform.parent);
	}

	[Theory]
	[InlineData(120f)]
	[InlineData(15f)]
	public void ALinkedRingsLimitsFollowTheRingItIsLinkedTo(float turned)
	{
		// From 15 the ring turns across 0 to 345, 30 degrees as from 120 to 90.
		Rings(turned, 30f);
		// Outer's limits of -10 to 10 on both itself and its hinge are expected to shift by the
		// linked ring's turn of -30, to -40 to -20.
		ClickNRotate outer = Host.Add<ClickNRotate>(Make("Outer"));
		outer.applyLimits = true;
		outer.limitMin = -10f;
		outer.limitMax = 10f;
		outer.linkedTo = ring.transform;
		HingeJoint hinge = Host.Add<HingeJoint>(outer.gameObject);
		hinge.limits = new JointLimits { min = -10f, max = 10f };
		Host.Add<HingeJointLinkedLimits>(outer.gameObject).linkedTo = ring.gameObject;
		Turn();
		// Rounding removes float error before all four limits are compared.
		Assert.Equal(new[] { -40f, -20f, -40f, -20f }, System.Array.ConvertAll(new[] { outer.limitMin, outer.limitMax, hinge.limits.min, hinge.limits.max }, Mathf.Round));
		// Outer starts at 0 and ends at 340, that is -20, the top of its shifted range.
		Assert.InRange(outer.transform.eulerAngles.z, 339.9f, 340.1f);
	}

	// ---- job 39: puzzle 5, the sliding-block board ----

	// A board of 4 columns and 3 rows, registers 2 apart: the key at (0, 0), a block at (1, 0), and a
	// piece two cells wide at (0, 2).
	private static Puzzle5PiecesController Board()
	{
		Puzzle5PiecesController board = Host.Add<Puzzle5PiecesController>(Make("Puzzle5"));
		board.selectionList = Host.Add<SelectionList>(board.gameObject);
		// boardLines is indexed by row y and registers by column x. Register (x, y) stands at (2x,
		// -2y), so row numbers grow downwards.
		board.boardLines = new Puzzle5BoardLine[3];
		for (int y = 0; y < 3; y++)
		{
			board.boardLines[y] = new Puzzle5BoardLine { registers = new Puzzle5Reg[4] };
			for (int x = 0; x < 4; x++) board.boardLines[y].registers[x] = new Puzzle5Reg { position = Make("R", new Vector3(2 * x, -2 * y, 0f)).transform };
		}
		Camera cam = Host.Add<Camera>(Make("PuzzleCamera"));
		string[] names = { "Key", "Block", "Wide" };
		// Cells are (column, row): the key and the block share row 0, and the wide piece also
		// covers (1, 2) once its size is set.
		Vector2[] cells = { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 2f) };
		board.allPieces = new Puzzle5Piece[3];
		for (int i = 0; i < 3; i++)
		{
			Puzzle5Piece p = board.allPieces[i] = Host.Add<Puzzle5Piece>(Make(names[i], tag: names[i], parent: Reg(board, cells[i])));
			Host.Box(p.gameObject, Vector3.one * 0.5f);
			p.controller = board;
			p.cam = cam;
			p.timeInterval = 0.2f;
		}
		// The wide piece's size is set before the Step, so both of its cells count from the
		// board's first frame.
		board.allPieces[2].size = new Vector2(2f, 1f);
		Host.Step();
		return board;
	}

	private static Transform Reg(Puzzle5PiecesController board, Vector2 cell)
	{
		// cell.x picks the column and cell.y the row.
		return board.boardLines[(int)cell.y].registers[(int)cell.x].position;
	}

	[Fact]
	public void SlidingTheBlockAsideLetsTheKeyReachTheExit()
	{
		Puzzle5PiecesController board = Board();
		Puzzle5Piece key = board.allPieces[0], block = board.allPieces[1];
		// The blocker is expected to take the cell the block leaves.
		board.navTargetBlocker = Make("NavBlocker").transform;
		ConfirmCollision exit = Spot(Reg(board, new Vector2(3f, 0f)).position, "Key");
		// Vertical -1 moves the selected block from (1, 0) down to (1, 1), clearing the key's row.
		Click(block);
		Host.SetAxis("Vertical", -1f);
		Host.Run(0.2f);
		Host.SetAxis("Vertical", 0f);
		Assert.Same(Reg(board, new Vector2(1f, 1f)), block.transform.parent);
		Assert.Equal(new Vector2(1f, 1f), block.puzzle5MatrixPos[0]);
		Assert.Same(Reg(board, new Vector2(1f, 0f)), board.navTargetBlocker.parent);

		// With the row clear, Horizontal +1 for 1.2 s moves the key three cells, to column 3,
		// where the board's edge stops it.
		Click(key);
		Host.SetAxis("Horizontal", 1f);
		Host.Run(1.2f);
		Assert.Same(Reg(board, new Vector2(3f, 0f)), key.transform.parent);
		Assert.Equal(Vector3.zero, key.transform.localPosition);
		Assert.Same(Reg(board, new Vector2(1f, 1f)), block.transform.parent);
		Assert.True(exit.confirm);
	}

	[Fact]
	public void APuzzle5PieceStaysOnTheBoardOffOtherPiecesAndMovesOnlyWhenSelectedAndStill()
	{
		Puzzle5PiecesController board = Board();
		Puzzle5Piece key = board.allPieces[0], wide = board.allPieces[2];
		// Each move fails and the key stays put: +x runs into the block at (1, 0), while -x and -y
		// would leave the board.
		Assert.False(board.MovePieceX(key, 1));
		Assert.False(board.MovePieceX(key, -1));
		Assert.False(board.MovePieceY(key, -1));
		Assert.Same(Reg(board, Vector2.zero), key.transform.parent);

		// With no piece selected, the held input moves nothing.
		Host.SetAxis("Horizontal", 1f);
		Host.SetAxis("Vertical", -1f);
		Host.Run(0.3f);
		Assert.Equal(new Vector2(0f, 2f), wide.puzzle5MatrixPos[0]);
		// The key chosen first, then the wide piece: only the wide piece takes the input.
		Click(key);
		Click(wide);
		// The wide piece, selected last, moves one cell right. Vertical -1 cannot move it because
		// row 2 is the last row.
		Host.Run(0.3f);
		Assert.Equal(new Vector2(1f, 2f), wide.puzzle5MatrixPos[0]);
		Assert.Equal(new[] { Vector2.zero }, key.puzzle5MatrixPos);
		// One more cell takes the wide piece to columns 2 and 3, where the right edge holds it.
		// The unselected key never moved.
		Host.Run(0.6f);
		Assert.Equal(new[] { new Vector2(2f, 2f), new Vector2(3f, 2f) }, wide.puzzle5MatrixPos);
		Assert.Same(Reg(board, new Vector2(2f, 2f)), wide.transform.parent);
	}
}
