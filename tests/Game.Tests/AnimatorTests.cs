/*
 * Tests for the scripts that move, turn, scale, play animations on, reparent and track objects
 * when clicked or entered. Each test builds objects with Make and Host.Add and sets their public
 * fields. It then calls Host.Step once before it sends OnClick or moves anything, advances time
 * with Host.Step or Host.Run, and checks positions, rotations, scales, parents or animation state.
 * Entry here means two objects' world boxes now overlap, since the stub physics treats every
 * collider as its bounding box.
 */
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
		// At speed 1 the 2-unit trip should be about half done after one second, hence the band of
		// 0.9 to 1.1 around y = 1.
		Host.Run(1f);
		Assert.InRange(target.transform.localPosition.y, 0.9f, 1.1f);
		// After 2.2 seconds in all the trip is over, and exact equality expects the target to stop
		// on (0, 2, 0), not past it.
		Host.Run(1.2f);
		Assert.Equal(new Vector3(0f, 2f, 0f), target.transform.localPosition);
	}

	static MoveObject Mover(GameObject target, float speed, bool repeat)
	{
		MoveObject move = Host.Add<MoveObject>(Make("Lever"));
		move.targetObject = target;
		move.target = Vector3.up;
		move.speed = speed;
		move.repeat = repeat;
		return move;
	}

	[Fact]
	public void MoveObjectTeleportsFinishesFastAndLoopsOnRepeat()
	{
		GameObject jump = Make("Jump"), fast = Make("Fast"), loop = Make("Loop");
		MoveObject[] moves = { Mover(jump, -1f, false), Mover(fast, 10000f, false), Mover(loop, 1f, true) };
		Host.Step();
		foreach (MoveObject m in moves) m.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver);
		// A negative speed is expected to place the target at once, with no step between OnClick
		// and this check.
		Assert.Equal(Vector3.up, jump.transform.localPosition);
		Host.Step();
		// At speed 10000 the 1-unit trip fits inside a single step.
		Assert.Equal(Vector3.up, fast.transform.localPosition);
		Host.Run(1.5f);
		// The looping trip of 1 unit at speed 1 takes about a second, so at 1.5 seconds y near 0.5
		// shows it is half a unit into another pass, not resting at 1.
		Assert.InRange(loop.transform.localPosition.y, 0.4f, 0.6f);
	}

	[Fact]
	public void DpTurnsItsOwnTransformWhilePausedOrSpinsContinuously()
	{
		RotateObject door = Host.Add<RotateObject>(Make("Door"));
		door.angle = new Vector3(0f, 90f, 0f);
		door.speed = 5f;
		RotateObject wheel = Host.Add<RotateObject>(Make("Wheel"));
		wheel.angle = new Vector3(0f, 45f, 0f);
		wheel.speed = 1f;
		wheel.continuous = true;
		Host.Step();
		door.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		wheel.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		// With timeScale at 0 both rotations are still expected to advance. The wheel's 45 degrees
		// at speed 1 over 1.5 seconds gives 45 × 1.5 = 67.5, inside the 66 to 69 band.
		Time.timeScale = 0f;
		Host.Run(1.5f);
		Assert.Equal(Quaternion.Euler(0f, 90f, 0f), door.transform.localRotation);
		Assert.InRange(wheel.transform.localRotation.eulerAngles.y, 66f, 69f);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AnimatePlaysOnPlayerEntryAgainOnlyWhenRepeating(bool repeat)
	{
		GameObject mesh = Make("Gate");
		Animation anim = Host.Add<Animation>(mesh);
		Host.AddClips(anim, Host.Clip("Open", 1f));
		GameObject zone = Make("Zone");
		Host.Box(zone, Vector3.one * 2f, true);
		Animate animate = Host.Add<Animate>(zone);
		animate.targetMeshAnimation = anim;
		animate.animationName = "Open";
		animate.repeat = repeat;
		GameObject player = Make("Player", new Vector3(5f, 0f, 0f), "Player");
		Host.Box(player, Vector3.one);
		Host.Step();
		for (int i = 0; i < 2; i++)
		{
			player.transform.position = Vector3.zero;
			Host.Step();
			// The 2-unit trigger box spans -1 to 1, so the player at the origin overlaps it. The
			// first entry always plays the clip, and the second plays it only when repeat is set.
			Assert.Equal(i == 0 || repeat, anim.IsPlaying("Open"));
			player.transform.position = new Vector3(5f, 0f, 0f);
			// Outside the zone for 1.2 seconds, longer than the 1-second clip, the animation must
			// have ended before the next entry.
			Host.Run(1.2f);
			Assert.False(anim.IsPlaying("Open"));
		}
	}

	[Fact]
	public void ScalersRunFromEachOnEnable()
	{
		GameObject grow = Make("Grow"), pop = Make("Pop");
		ScaleOverTime over = Host.Add<ScaleOverTime>(grow);
		over.scale = Vector3.one * 3f;
		over.interval = 1f;
		pop.transform.localScale = Vector3.one * 2f;
		ScaleCurveOverTime curve = Host.Add<ScaleCurveOverTime>(pop);
		curve.curve = Host.Curve(0f, 0f, 0.5f, 1f, 1f, 1f);
		curve.interval = 1f;
		Host.Run(0.26f);
		// About a quarter into the 1-second interval, pop's scale is expected near 1, half of its
		// starting scale of 2.
		Assert.InRange(pop.transform.localScale.x, 0.9f, 1.1f);
		Host.Run(1f);
		Assert.Equal(Vector3.one * 3f, grow.transform.localScale);
		// After the full interval grow sits exactly on its target of 3, and pop is back to its
		// starting scale of 2.
		Assert.Equal(Vector3.one * 2f, pop.transform.localScale);
		grow.SetActive(false);
		grow.SetActive(true);
		// Re-enabling grow is expected to restart it from its starting scale of 1.
		Assert.Equal(Vector3.one, grow.transform.localScale);
	}

	[Fact]
	public void SetAsParentAdoptsWhoEntersByTagOrAnyWhenTagEmpty()
	{
		GameObject platform = Make("Platform"), raft = Make("Raft", new Vector3(10f, 0f, 0f));
		foreach (GameObject p in new[] { platform, raft })
		{
			Host.Box(p, Vector3.one * 2f, true);
			SetAsParent set = Host.Add<SetAsParent>(p);
			set.parent = p.transform;
			set.whoCollidedAsChild = true;
			// The platform accepts only objects tagged Player, while the raft's empty tag accepts
			// any object.
			set.colliderTag = p == raft ? "" : "Player";
		}
		GameObject player = Make("Player", new Vector3(0f, 0f, 5f), "Player"), crate = Make("Crate", new Vector3(0f, 0f, 5f));
		Host.Box(player, Vector3.one);
		Host.Box(crate, Vector3.one);
		Host.Step();
		player.transform.position = crate.transform.position = Vector3.zero;
		Host.Step();
		Assert.Equal(platform.transform, player.transform.parent);
		// The untagged crate entered the platform at the same time as the player but must not be
		// adopted.
		Assert.Null(crate.transform.parent);
		crate.transform.position = new Vector3(10f, 0f, 0f);
		Host.Step();
		Assert.Equal(raft.transform, crate.transform.parent);
	}

	[Fact]
	public void FollowTransformAndAlignYTrackTheirTargets()
	{
		GameObject leader = Make("Leader");
		BoxCollider box = Host.Box(leader, Vector3.one);
		FollowTransform follow = Host.Add<FollowTransform>(Make("Follower"));
		follow.targetTransform = leader.transform;
		follow.faceForward = true;
		AlignY align = Host.Add<AlignY>(Make("Marker"));
		align.targetCollider = box;
		align.height = 2f;
		Host.Step();
		leader.transform.position = new Vector3(3f, 1f, 4f);
		leader.transform.forward = new Vector3(1f, 0f, 0f);
		Host.Step();
		Assert.Equal(leader.transform.position, follow.transform.position);
		Assert.True(follow.transform.forward == new Vector3(1f, 0f, 0f));
		// The leader's box is centred at y = 1, and 1 plus the height of 2 gives 3. Its top at 1.5
		// would give 3.5.
		Assert.Equal(new Vector3(3f, 3f, 4f), align.transform.position);
	}
}
