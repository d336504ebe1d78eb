/*
 * Checks target lock-on. The CombatController scans for Enemy-tagged objects and lists the visible
 * ones nearest first. An attack or an explicit call sets the target, and a destroyed, hidden,
 * untagged or occluded target is dropped. A SetTarget component imposes its object as the target
 * after a wait.
 */
using System;
using StandIn;
using UnityEngine;
using Xunit;

// Job 14: target lock-on.
public class CombatTests : PlayerScene
{
	CombatController combat;

	/// <summary>
	/// An Enemy-tagged object on layer 9 at height 1. Without a collider, the scan does not list
	/// it.
	/// </summary>
	GameObject Enemy(float z, bool withCollider = true)
	{
		GameObject go = Make("Enemy" + z, new Vector3(0f, 1f, z), "Enemy");
		go.layer = 9;
		if (withCollider) Host.Box(go, Vector3.one);
		return go;
	}

	void Hero()
	{
		Player(new Vector3(0f, 1f, 0f));
		combat = player.GetComponent<CombatController>();
	}

	[Fact]
	public void AnAttackLocksOnTheNearEnemyAndTheHeroStrafesFacingIt()
	{
		Hero();
		GameObject cube = Enemy(2f);
		Host.Run(0.5f);
		// The cube is listed as visible, but nothing is targeted until the hero attacks.
		Assert.Same(cube, combat.visibleEnemies[0]);
		Assert.Null(combat.targetEnemy);
		player.AttachWeapon(Weapon("Sword", new Vector3(5f, 0.5f, 0f)).gameObject, true);
		Host.Press("FrontalAttack");
		Host.Step();
		Assert.Same(cube, combat.targetEnemy);
		Host.SetAxis("Horizontal", 1f);
		// One second of strafing right keeps the hero turned toward the cube while moving 1.2 to
		// 1.75 m sideways.
		Host.Run(1f);
		Host.SetAxis("Horizontal", 0f);
		Vector3 p = player.transform.position, toCube = cube.transform.position - p;
		Assert.InRange(p.x, 1.2f, 1.75f);
		Assert.True(Vector3.Angle(player.transform.forward, new Vector3(toCube.x, 0f, toCube.z)) < 1f);
		// Removing the Enemy tag drops the target on the next step.
		cube.tag = "Untagged";
		Host.Step();
		Assert.Null(combat.targetEnemy);
	}

	[Theory]
	[InlineData("destroyed")]
	[InlineData("inactive")]
	[InlineData("occluded")]
	public void ALostTargetIsDropped(string how)
	{
		Hero();
		GameObject cube = Enemy(2f);
		Host.Run(0.5f);
		combat.SetTarget(0);
		if (how == "destroyed") UnityEngine.Object.Destroy(cube);
		if (how == "inactive") cube.SetActive(false);
		// The wall at z 1 stands between the hero and the cube at z 2.
		if (how == "occluded") Host.Box(Make("Wall", new Vector3(0f, 1f, 1f)), new Vector3(3f, 3f, 0.2f));
		Host.Run(0.6f);
		Assert.Null(combat.targetEnemy);
		Assert.Equal(-1, combat.targetEnemyIndex);
	}

	[Fact]
	public void TheScanListsVisibleEnemiesNearestFirstAndIndexesAreChecked()
	{
		Hero();
		Host.Step();
		// The test expects SetTarget(0) to throw NullReferenceException when called before any
		// enemy exists.
		Assert.Throws<NullReferenceException>(() => combat.SetTarget(0));
		GameObject far = Enemy(4f), near = Enemy(2f);
		Enemy(1f, false);
		Enemy(20f);
		Host.Run(0.6f);
		// Of the four enemies, the colliderless one at z 1 and the one at z 20 are left out. The
		// list holds near (z 2), then far (z 4).
		Assert.Equal(new[] { near, far }, combat.visibleEnemies);
		// The first cycle selects near and the second selects far. A third goes past the end and
		// leaves no target.
		combat.CycleTarget();
		combat.CycleTarget();
		Assert.Same(far, combat.targetEnemy);
		combat.CycleTarget();
		Assert.Null(combat.targetEnemy);
		combat.SetTarget(1);
		Assert.Same(far, combat.targetEnemy);
		combat.SetTarget(-1);
		Assert.Equal(-1, combat.targetEnemyIndex);
	}

	[Fact]
	public void SetTargetMakesItsObjectTheTargetAfterItsWait()
	{
		Hero();
		SetTarget boss = Host.Add<SetTarget>(Enemy(5f));
		boss.wait = 1f;
		// With wait 1, there is still no target at 0.9 s. By 1.1 s the boss is the target and its
		// component has switched itself off.
		Host.Run(0.9f);
		Assert.Null(combat.targetEnemy);
		Host.Run(0.2f);
		Assert.Same(boss.gameObject, combat.targetEnemy);
		Assert.False(boss.enabled);
	}
}
