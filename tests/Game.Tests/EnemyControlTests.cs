/*
 * Tests the triggers that steer an enemy from outside its AI. A radius zone activates and
 * deactivates the enemy as the player walks, a lever and spikes send it on patrol and hurt it, and
 * jump zones or a click launch it toward a target. The player moves only through the Vertical
 * axis, stepped by WalkUntil.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 20: enemies woken by distance and driven by triggers.
public class EnemyControlTests : Scene
{
	static void WalkUntil(float axis, System.Func<bool> done)
	{
		Host.SetAxis("Vertical", axis);
		// Stops after 500 frames even if done never becomes true, and releases the axis either
		// way.
		for (int i = 0; i < 500 && !done(); i++) Host.Step();
		Host.SetAxis("Vertical", 0f);
	}

	[Fact]
	public void AnEnemyWakesWhenThePlayerWalksIntoItsRadiusAndSleepsPastTheGrownRadius()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI enemy = Fighters.Enemy(new Vector3(0f, 0f, 12f));
		// Vision 0 keeps the enemy from finding the player, so only the radius zone acts.
		enemy.visionRange = 0f;
		GameObject zone = Host.Create("Radius", enemy.transform);
		Host.Sphere(zone, 10f, true);
		Host.Add<DisableOutsideRadius>(zone);
		Host.Step();
		Assert.False(enemy.gameObject.activeInHierarchy);
		Transform p = player.transform;
		WalkUntil(1f, () => enemy.gameObject.activeInHierarchy);
		Assert.InRange(p.position.z, 1.4f, 1.7f);
		// Once the player is inside, the radius grows from 10 to 11. Stepping back a little
		// therefore keeps the enemy active until it crosses the larger radius.
		Assert.Equal(11f, zone.GetComponent<SphereCollider>().radius);
		WalkUntil(-1f, () => p.position.z < 0.6f);
		Assert.True(enemy.gameObject.activeInHierarchy);
		WalkUntil(-1f, () => !enemy.gameObject.activeInHierarchy);
		Assert.InRange(p.position.z, 0.4f, 0.6f);
		// Enable turns the enemy back on at once, even with the player outside the radius.
		zone.GetComponent<DisableOutsideRadius>().Enable();
		Assert.True(enemy.gameObject.activeInHierarchy);
		WalkUntil(1f, () => p.position.z > 2f);
		Assert.True(enemy.transform.parent == null && zone.transform.parent == enemy.transform);
	}

	static void Click(Component c) { c.SendMessage("OnClick", Vector2.zero, SendMessageOptions.DontRequireReceiver); }

	[Fact]
	public void NewWayPointsSendTheEnemyOnPatrolThroughAHitZone()
	{
		Fighters.Player(Vector3.zero);
		EnemyBasicAI enemy = Fighters.Enemy(new Vector3(0f, 0f, 30f), 10f);
		enemy.walkSpeed = 2f;
		enemy.patrol = true;
		SetEnemyAIWayPoints set = Host.Add<SetEnemyAIWayPoints>(Host.Create("Lever"));
		set.enemyAI = enemy;
		set.wayPoints = new[] { Host.Create("A").transform, Host.Create("B").transform };
		set.wayPoints[0].position = new Vector3(3f, 0f, 30f);
		set.wayPoints[1].position = new Vector3(3f, 0f, 34f);
		GameObject zone = Host.Create("Spikes");
		zone.transform.position = new Vector3(3f, 1f, 32f);
		Host.Box(zone, Vector3.one, true);
		HitEnemy spikes = Host.Add<HitEnemy>(zone);
		// The spikes fire on trigger entry and have no enemyAI set; the test expects that field to
		// stay null after hits.
		spikes.@event = ActivationEvent.OnTriggerEnter;
		spikes.hitDamage = 1f;
		HitEnemy empty = Host.Add<HitEnemy>(Host.Create("Lever2"));
		empty.hitDamage = 1f;
		Host.Step();
		Click(set);
		// The second HitEnemy has no enemy to hit; after 2 s health must still be 10.
		Click(empty);
		// The enemy is given the lever's own array, not a copy.
		Assert.Same(set.wayPoints, enemy.wayPoints);
		Host.Run(2f);
		Assert.Equal(10f, enemy.health);
		int legs = 0;
		for (int i = 0; i < 600 && legs < 3; i++)
		{
			Host.Step();
			float z = enemy.transform.position.z;
			// Each leg ends when z passes the far point, 33.4 going out or 30.8 coming back. Every
			// leg crosses the spike box at z 32.
			if (legs % 2 == 0 ? z > 33.4f : z < 30.8f) legs++;
		}
		Assert.Equal(3, legs);
		Assert.Null(spikes.enemyAI);
		// Three passes through the spikes at 1 damage each should leave health between 5 and 9.
		Assert.InRange(enemy.health, 5f, 9f);
	}

	[Fact]
	public void ATriggerLaunchesTheEnemyTowardItsTargetUntilTheFallingClipEnds()
	{
		Fighters.Player(Vector3.zero);
		EnemyBasicAI enemy = Fighters.Enemy(new Vector3(0f, 0f, 20f));
		Host.AddClips(enemy.GetComponent<Animation>(), Host.Clip("Jumping", 0.4f), Host.Clip("Falling", 0.5f));
		Transform target = Host.Create("Ledge").transform;
		target.position = new Vector3(0f, 0f, 25f);
		GameObject zone = Host.Create("JumpZone");
		zone.transform.position = new Vector3(0f, 1f, 20f);
		Host.Box(zone, Vector3.one, true);
		EnemyBasicAIJump jump = Host.Add<EnemyBasicAIJump>(zone);
		jump.enemyBasicAI = enemy;
		jump.target = target;
		jump.angle = 45f;
		EnemyBasicAIJump onClick = Host.Add<EnemyBasicAIJump>(Host.Create("Lever"));
		onClick.enemyBasicAI = enemy;
		onClick.target = target;
		onClick.@event = ActivationEvent.OnClick;
		// The enemy already stands inside the jump box, so one step triggers the jump.
		Host.Step();
		Assert.True(enemy.jumping);
		Host.Run(0.12f);
		Vector3 v = enemy.rigidbody.velocity;
		// At 45° toward a target 5 m along +z, the launch is forward and upward with no sideways
		// part.
		Assert.True(v.z > 4f && v.y > 3f && Mathf.Abs(v.x) < 0.01f);
		Host.Run(0.7f);
		Assert.True(enemy.jumping);
		Host.Run(0.1f);
		// Jumping ends near 0.9 s, the Jumping clip of 0.4 s plus Falling of 0.5 s.
		Assert.False(enemy.jumping);
		Click(onClick);
		Assert.True(enemy.jumping);
		onClick.enabled = false;
		// Disabling the click-driven jump component ends the jump at once.
		Assert.False(enemy.jumping);
	}
}
