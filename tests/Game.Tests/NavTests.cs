/*
 * Drives a NavAgent on a boxed hero by moving it onto trigger boxes and stepping, then checks the
 * agent's waypoint fields. Visit moves the hero to a component's position, or back to Away for
 * null, and then steps. Moving out and back in lets a waypoint's trigger be entered again. The two
 * graph tests wire connectedPoints by hand, while the last test lets RecalculateNavTargets build
 * the links from the points' positions.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 16: the mobile auto-navigation graph and maze scenarios.
public class NavTests : PlayerScene
{
	/// <summary>
	/// Twenty units behind the origin and outside every trigger box built below, so Visit(null)
	/// takes the hero out of whatever trigger it stood in.
	/// </summary>
	static readonly Vector3 Away = new Vector3(0f, 1f, -20f);
	NavAgent agent;

	/// <summary>
	/// The base PlayerScene constructor runs first and switches the nav system off, so this
	/// constructor turns it back on for every test here.
	/// </summary>
	public NavTests()
	{
		GlobalProperties.useNavSys = true;
		GameObject hero = Make("Hero", Away, "Player");
		hero.layer = 9;
		Host.Box(hero, Vector3.one * 0.5f);
		agent = Host.Add<NavAgent>(hero);
		Host.Step();
	}

	void Visit(Component point)
	{
		agent.transform.position = point == null ? Away : point.transform.position;
		Host.Step();
	}

	static Animation Gears()
	{
		Animation a = Host.Add<Animation>(Make("Gears"));
		// The Turn clip is 100 seconds long, so once started it is still playing at every later
		// assertion; a false IsPlaying means the clip was never started or was stopped.
		Host.AddClips(a, Host.Clip("Turn", 100f));
		return a;
	}

	[Fact]
	public void AMazeBlockSetsTheScenarioAndSlidesToItsTarget()
	{
		GameObject plate = Make("Plate", new Vector3(0f, 1f, 0f));
		Host.Box(plate, Vector3.one * 2f, true);
		MoveMazeBlock maze = Host.Add<MoveMazeBlock>(plate);
		maze.block = Make("Block");
		maze.target = new Vector3(0f, 0f, 5f);
		maze.speed = 1f;
		maze.setScenario = 2;
		Animation enter = Gears(), stay = Gears(), exit = Gears();
		maze.onEnterAnimations = new[] { enter.gameObject };
		maze.onStayAnimations = new[] { stay.gameObject };
		maze.onExitAnimations = new[] { exit.gameObject };
		// Entering the plate's trigger should set the agent's scenario to 2 and start the enter
		// and stay animations, but not the exit one.
		Visit(plate.transform);
		Host.Step();
		Assert.Equal(2, agent.currentScenario);
		Assert.True(enter.IsPlaying("Turn") && stay.IsPlaying("Turn") && !exit.IsPlaying("Turn"));
		Host.Run(2.5f);
		// At speed 1 the block has covered about 2.5 of the 5 units to its target after 2.5
		// seconds; the comparison keeps one decimal.
		Assert.Equal(2.5f, maze.block.transform.localPosition.z, 1);
		Visit(null);
		Assert.True(exit.IsPlaying("Turn"));
		// A further 2.6 seconds makes 5.1 in all, past the 5 seconds the trip needs, so the block
		// is expected exactly on the target with movement stopped.
		Host.Run(2.6f);
		Assert.True(maze.target == maze.block.transform.localPosition);
		Assert.False(maze.startMovement);
		Assert.False(enter.IsPlaying("Turn"));
	}

	[Fact]
	public void TheAgentPassesThroughTurnsBackAtADeadEndAndStopsAtTheEnd()
	{
		NavTarget a = NavPoint(new Vector3(0f, 0.5f, 0f)), b = NavPoint(new Vector3(0f, 0.5f, 5f));
		NavTarget dead = NavPoint(new Vector3(5f, 0.5f, 5f)), end = NavPoint(new Vector3(-5f, 0.5f, 5f));
		a.connectedPoints = new[] { b.gameObject };
		a.passThrough = true;
		b.connectedPoints = new[] { a.gameObject, dead.gameObject, end.gameObject };
		dead.connectedPoints = end.connectedPoints = new[] { b.gameObject };
		end.endPoint = true;
		Visit(a);
		// A tap on a waypoint counts only while the agent stands on one that connects to it.
		b.OnClick();
		Assert.Same(b.gameObject, agent.nextNavTarget);
		Assert.Same(a.gameObject, agent.lastNavTarget);
		Assert.True(agent.mazeNavigation);
		Visit(b);
		b.OnClick();
		Assert.Same(b.gameObject, agent.curNavTarget);
		Assert.Null(agent.nextNavTarget);
		agent.SetDestination(dead.gameObject);
		// Stepping off b and back on makes a fresh entry into b's trigger, and only after that
		// entry does the destination set above show as nextNavTarget.
		Visit(null);
		Visit(b);
		Assert.Same(dead.gameObject, agent.nextNavTarget);
		// Arriving at the dead end marks it disposed, sets deadEnd and points the agent back to
		// the junction.
		Visit(dead);
		Assert.Same(b.gameObject, agent.nextNavTarget);
		Assert.True(agent.deadEnd && dead.disposed);
		Visit(b);
		agent.SetDestination(end.gameObject);
		// end is an end point, so arriving there clears nextNavTarget and ends maze navigation.
		Visit(end);
		Assert.Null(agent.nextNavTarget);
		Assert.False(agent.mazeNavigation);
	}

	[Fact]
	public void TheScenarioPicksTheWaypointsComponentAndOtherTriggersReleaseWithoutTheNavSystem()
	{
		NavTarget p = NavPoint(new Vector3(0f, 0.5f, 0f)), x = NavPoint(new Vector3(5f, 0.5f, 0f)), y = NavPoint(new Vector3(-5f, 0.5f, 0f));
		// A second NavTarget on the same object, with scenario 3 and its own link; the agent's
		// current scenario decides which of the two components supplies the next target.
		NavTarget p3 = Host.Add<NavTarget>(p.gameObject);
		p3.scenario = 3;
		p.connectedPoints = new[] { x.gameObject };
		p3.connectedPoints = new[] { y.gameObject };
		p.passThrough = p3.passThrough = true;
		// In scenario 2 the point's first component is used, so p leads to x.
		agent.currentScenario = 2;
		Visit(p);
		Assert.Same(x.gameObject, agent.nextNavTarget);
		ChangeNavAgentScenario change = Host.Add<ChangeNavAgentScenario>(Make("Switch"));
		// The switch is set to act on ActivationEvent.Start, and its effect is checked after the
		// next step: scenario 3 and maze navigation off.
		change.@event = ActivationEvent.Start;
		change.setScenario = 3;
		Visit(x);
		Assert.Equal(3, agent.currentScenario);
		Assert.False(agent.mazeNavigation);
		Visit(p);
		Assert.Same(y.gameObject, agent.nextNavTarget);
		GameObject bush = Make("Bush", new Vector3(0f, 1f, 10f));
		Host.Box(bush, Vector3.one, true);
		// While the nav system is on, entering a trigger that is not a waypoint leaves the route
		// unchanged.
		Visit(bush.transform);
		Assert.Same(y.gameObject, agent.nextNavTarget);
		// With the nav system off, re-entering the plain trigger clears nextNavTarget; Visit(null)
		// first steps out so that the entry is a new one.
		GlobalProperties.useNavSys = false;
		Visit(null);
		Visit(bush.transform);
		Assert.Null(agent.nextNavTarget);
	}

	[Fact]
	public void RecalculateLinksActivePointsInSight()
	{
		NavTarget a = NavPoint(new Vector3(0f, 0.5f, 0f)), b = NavPoint(new Vector3(0f, 0.5f, 5f)), c = NavPoint(new Vector3(0f, 0.5f, 10f));
		NavTarget d = NavPoint(new Vector3(5f, 0.5f, 5f)), e = NavPoint(new Vector3(-5f, 0.5f, 5f));
		// A thin wall halfway between b and d blocks the sight line between them, so neither lists
		// the other.
		Host.Box(Make("Wall", new Vector3(2.5f, 0.5f, 5f)), new Vector3(0.2f, 1f, 1f));
		c.endPoint = b.disposed = true;
		// e is inactive and gets no links; c is an end point, and b starts out disposed.
		e.gameObject.SetActive(false);
		RecalculateNavTargets.Recalculate(new[] { a.gameObject, b.gameObject, c.gameObject, d.gameObject, e.gameObject });
		Assert.Equal(new[] { b.gameObject, d.gameObject }, a.connectedPoints);
		Assert.Equal(new[] { a.gameObject, c.gameObject }, b.connectedPoints);
		Assert.Equal(new[] { b.gameObject, d.gameObject }, c.connectedPoints);
		Assert.Equal(new[] { a.gameObject, c.gameObject }, d.connectedPoints);
		Assert.Empty(e.connectedPoints);
		// a, b and d each end with two links and become pass-through; c also has two but, being an
		// end point, does not, and b's disposed flag is cleared.
		Assert.True(a.passThrough && b.passThrough && d.passThrough);
		Assert.False(c.passThrough || b.disposed);
	}
}
