/*
 * Checks that a set of inert components, each added to a holder in turn, leave its transform and
 * active state unchanged. The test runs 0.2 s of frames on a holder placed at (1, 2, 3) and then
 * checks its position, rotation, scale and enabled flags.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

// Job 44: inert stubs and data holders load in a scene and change nothing.
public class InertTests : Scene
{
	[Theory]
	[InlineData(typeof(NewBehaviourScript))]
	[InlineData(typeof(GetKeyConfig))]
	[InlineData(typeof(MyIcon))]
	[InlineData(typeof(BridgeFallTrap))]
	[InlineData(typeof(MazeClockWork))]
	public void InertComponentRunsTenFramesWithoutChange(Type type)
	{
		GameObject go = Make("Holder", new Vector3(1f, 2f, 3f));
		// The type comes from the theory data, so the component is added by type, not generically.
		Behaviour script = (Behaviour)Host.Add(go, type);
		Host.Run(0.2f);
		Assert.Equal(new Vector3(1f, 2f, 3f), go.transform.position);
		Assert.Equal(Quaternion.identity, go.transform.rotation);
		Assert.Equal(Vector3.one, go.transform.localScale);
		Assert.True(go.activeSelf && script.enabled);
	}
}
