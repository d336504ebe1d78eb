/*
 * Checks the daemon: it waits idle until it sees the player, and when struck during its cooldown
 * it blinks near the player with two portals beside it. It stays put when there is no room to
 * blink, and its portals go when it dies. Daemon() builds it with its idle, found-player and dead
 * behaviours, and surrounds the player at the origin with a square of layer-10 walls of half-width
 * `half`. Fx() makes each effect an inactive 0.5 s particle system under the daemon.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 28: the daemon attacks, then blinks near the player among two decoy portals.
public class DaemonTests : Scene
{
	/// <summary>A daemon (health 2, attackRange 2, blink 1..6 units) with its idle, found and dead behaviours, two portals
	/// at 1.5 to its sides and low walls on layer 10 (seen through, but not blinked through) `half` around the player.</summary>
	static EnemyBasicAI Daemon(float z, float blinkMin, float half, out DaemonFoundPlayerBehavior found)
	{
		EnemyBasicAI ai = Fighters.Enemy(new Vector3(0f, 0f, z), 2f, false);
		GameObject go = ai.gameObject;
		ai.runSpeed = 0.5f;
		ai.idleScript = Host.Add<DaemonIdleBehavior>(go);
		ai.playerFoundScript = found = Host.Add<DaemonFoundPlayerBehavior>(go);
		found.attackRange = found.attackInterval = 2f;
		found.blinkMinDistance = blinkMin;
		found.blinkMaxDistance = 6f;
		found.blinkInFx = Fx("BlinkIn", go);
		found.blinkOutFx = Fx("BlinkOut", go);
		found.portal1 = Fx("Portal1", go);
		found.portal2 = Fx("Portal2", go);
		found.portal1OriPos = Host.Create("Portal1Pos", go.transform).transform;
		found.portal2OriPos = Host.Create("Portal2Pos", go.transform).transform;
		found.portal1OriPos.localPosition = new Vector3(1.5f, 0f, 0f);
		found.portal2OriPos.localPosition = new Vector3(-1.5f, 0f, 0f);
		DaemonDeadBehavior dead = Host.Add<DaemonDeadBehavior>(go);
		dead.foundPlayer = found;
		// The default death behaviour starts disabled. It plays the death clip and destroys the
		// daemon 0.5 s later.
		dead.defaultDead = Host.Add<DefaultDeadBehavior>(go);
		dead.defaultDead.enabled = false;
		dead.defaultDead.deathClip = Host.Clip("Death", 1f);
		dead.defaultDead.deathClipDestroyAfter = 0.5f;
		ai.deathScript = dead;
		for (int i = 0; i < 4; i++)
		{
			GameObject wall = Host.Create("Wall");
			wall.layer = 10;
			// Walls 0 and 1 stand at x ±half and run along z. Walls 2 and 3 stand at z ±half and
			// run along x. Each is 3 m tall, making a closed square around the origin.
			Host.Box(wall, i < 2 ? new Vector3(0.1f, 3f, 2f * half) : new Vector3(2f * half, 3f, 0.1f));
			wall.transform.position = i < 2 ? new Vector3(i == 0 ? half : -half, 1f, 0f) : new Vector3(0f, 1f, i == 2 ? half : -half);
		}
		return ai;
	}

	static GameObject Fx(string name, GameObject parent)
	{
		GameObject go = Host.Create(name, parent.transform);
		Host.SetDuration(Host.Add<ParticleSystem>(go), 0.5f);
		go.SetActive(false);
		return go;
	}

	[Fact]
	public void HurtDuringItsCooldownTheDaemonBlinksNearThePlayerAmongTwoPortals()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI ai = Daemon(2f, 1f, 1.5f, out DaemonFoundPlayerBehavior found);
		// A vision range of 0 keeps it idle.
		ai.visionRange = 0f;
		Host.Run(0.5f);
		Assert.True(ai.idleScript.enabled && ai.meshAnimation.IsPlaying("Idle"));
		ai.visionRange = 10f;
		Host.Run(1.6f);
		Assert.True(found.enabled && ai.meshAnimation.IsPlaying("Idle") && !found.portal1.activeSelf);
		Vector3 before = ai.transform.position;
		Fighters.Strike(player);
		// The strike takes health from 2 to about 1. The blink has already happened when the
		// strike call returns, with no step in between.
		Assert.InRange(ai.health, 1f, 1.01f);
		Vector3 d = ai.transform.position - player.transform.position;
		Assert.True(ai.transform.position != before && new Vector2(d.x, d.z).magnitude >= 1f);
		// With blinkMin 1 and walls at ±1.5, the destination is at least 1 m from the player and
		// within the wall square.
		Assert.True(Mathf.Max(Mathf.Abs(d.x), Mathf.Abs(d.z)) <= 1.5f, "a wall hit beyond blinkMin is the destination");
		Assert.True(found.portal1.activeSelf && found.portal2.activeSelf);
		Vector3 p = found.portal1OriPos.position - found.portal1.transform.position;
		Assert.True(new Vector2(p.x, p.z).magnitude < 0.2f, "the portals are put at their origins beside it");
		Assert.Equal(new[] { "Enemy", "Enemy", "Enemy" }, new[] { ai.tag, found.portal1.tag, found.portal2.tag });
	}

	[Fact]
	public void WithNoRoomToBlinkTheDaemonStaysAndOnDeathItsPortalsGo()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		// The daemon is at z 1.5, outside the walls at ±1, with blinkMin 2 and runSpeed 0 so it
		// cannot walk.
		EnemyBasicAI ai = Daemon(1.5f, 2f, 1f, out DaemonFoundPlayerBehavior found);
		ai.health = 1f;
		ai.runSpeed = 0f;
		Host.Run(2f);
		Assert.True(found.portal1.activeSelf, "it blinked, being closer than blinkMin + 0.25");
		// It is still at its start, since 1.5 < 2 + 0.25 gave no room inside the walls.
		Assert.Equal(new Vector2(0f, 1.5f), new Vector2(ai.transform.position.x, ai.transform.position.z));
		Fighters.Strike(player);
		Assert.True(ai.dead);
		Host.Step();
		// On death the portals stop looping. 0.5 s later the portals and the daemon are destroyed.
		Assert.False(found.portal1.GetComponent<ParticleSystem>().loop);
		Host.Run(0.5f);
		Assert.True(found.portal1 == null && found.portal2 == null && ai == null);
	}
}
