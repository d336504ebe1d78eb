using StandIn;
using UnityEngine;
using Xunit;

// Job 43: trigger-driven transform animators.
public class AnimatorTests : Scene
{
	[Fact]
	public void MoveObjectMovesItsTargetAfterOnClick()
	{
		GameObject target = Make("Platform");
		MoveObject move = Host.Add<MoveObject>(Make("Lever"));
		move.targetObject = target;
		move.target = new Vector3(0f, 2f, 0f);
		move.speed = 1f;
		Host.Step();
		move.gameObject.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver);
		Host.Run(1f);
		Assert.InRange(target.transform.localPosition.y, 0.9f, 1.1f);
		Host.Run(1.2f);
		Assert.Equal(new Vector3(0f, 2f, 0f), target.transform.localPosition);
	}
}
