/*
 * Tests the skeleton pyromancer: its found-player behaviour picks flame, firewall, fireball or
 * resurrection by range, and its fireball and death scripts are checked too. Pyromancer builds on
 * SkeletonTests.Skeleton and adds hidden particle effects and the ranges under test. Body lays out
 * tagged corpses, which may carry a prefab to revive. Each test steps until a move's clip plays,
 * then runs time and checks which effects are active, where they are parented and what still
 * exists.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Job 26: the skeleton pyromancer (flame, firewall, homing fireballs, resurrection).
public class PyromancerTests : Scene
{
	static GameObject Fx(Transform parent, string name, string tag = null)
	{
		GameObject go = Host.Create(name, parent, tag);
		// A 0.5 s particle effect that starts inactive, so the tests see the behaviour switch it
		// on.
		Host.SetDuration(Host.Add<ParticleSystem>(go), 0.5f);
		go.SetActive(false);
		return go;
	}

	/// <summary>A pyromancer lying at feet (its pivot 1 m above them) with its flame, firewall, resurrection and hand
	/// effects, flameRange 2, firewallRange 5, fireballRange 10, ressurectRange 3, and this pool of fireballs.</summary>
	static SkeletonPyromancerFoundPlayerBehavior Pyromancer(Vector3 feet, params GameObject[] fireballs)
	{
		SkeletonPyromancerFoundPlayerBehavior p = SkeletonTests.Skeleton<SkeletonPyromancerFoundPlayerBehavior>(feet + Vector3.up, 4);
		Host.SetCollider(p.GetComponent<BoxCollider>(), Vector3.zero, false);
		Fx(p.transform, "HadesFlame");
		Fx(p.transform, "HadesRessurect");
		Transform wall = Host.Create("HadesFirewallBase", p.transform).transform;
		// The firewall has five parts, each a DamageArea.
		for (int i = 1; i <= 5; i++) Host.Add<DamageArea>(Fx(wall, "HadesFirewall" + i, "DamageArea"));
		Fx(Fighters.Bone(p.transform, "Armature/Item_L"), "HadesFireballFX");
		Fx(Fighters.Bone(p.transform, "Armature/Item_R"), "HadesFireballFX");
		p.flameRange = 2f;
		p.firewallRange = 5f;
		p.fireballRange = 10f;
		p.ressurectRange = 3f;
		// Attacks and resurrections may repeat after 1 s each.
		p.attackInterval = p.ressurectInterval = 1f;
		p.fireballsGO = fireballs;
		return p;
	}

	static GameObject Body(Vector3 position, GameObject livePrefab)
	{
		GameObject body = Make("Body", position, "DeadBody");
		body.layer = 9;
		Host.Box(body, new Vector3(1f, 0.5f, 2f));
		// Only a body with EnableRessurection has a prefab to revive.
		if (livePrefab != null) Host.Add<EnableRessurection>(body).livePrefab = livePrefab;
		return body;
	}

	[Fact]
	public void ThePyromancerRaisesTheNearestDeadWarriorAtHalfHealth()
	{
		Fighters.Player(Vector3.zero);
		GameObject warrior = Host.Prefab(SkeletonTests.Skeleton<SkeletonWarriorFoundPlayerBehavior>(Vector3.zero, 3).gameObject);
		SkeletonPyromancerFoundPlayerBehavior p = Pyromancer(new Vector3(0f, 0f, 8f));
		// The bare body at z 7 is nearer the pyromancer at z 8 than the warrior's body at z 6, but
		// it has no prefab, so it is passed over.
		GameObject body = Body(new Vector3(0f, 0.25f, 6f), warrior), bare = Body(new Vector3(0f, 0.25f, 7f), null);
		// Steps until Move3 starts, at most 150 frames.
		for (int i = 0; i < 150 && !p.GetComponent<Animation>().IsPlaying("Move3"); i++) Host.Step();
		Assert.True(p.GetComponent<EnemyBasicAI>().wakeUp && body != null);
		Host.Run(0.22f);
		EnemyBasicAI raised = GameObject.Find("Enemy(Clone)").GetComponent<EnemyBasicAI>();
		Assert.True(raised.ressurected && raised.transform.position == new Vector3(0f, 0.25f, 6f));
		// Health 2 is half of the 4f that Skeleton passes to Fighters.Enemy.
		Assert.Equal(2f, raised.health);
		// The body is used up, and the resurrection effect is no longer under the pyromancer.
		Assert.True(body == null && bare != null && p.transform.Find("HadesRessurect") == null);
	}

	[Fact]
	public void AHiddenOrVanishedBodyIsNotRaised()
	{
		Fighters.Player(Vector3.zero);
		GameObject warrior = Host.Prefab(SkeletonTests.Skeleton<SkeletonWarriorFoundPlayerBehavior>(Vector3.zero, 3).gameObject);
		SkeletonPyromancerFoundPlayerBehavior p = Pyromancer(new Vector3(0f, 0f, 8f));
		// This wall at x 1 stands between the pyromancer at x 0 and the body at x 2.
		Host.Box(Make("Wall", new Vector3(1f, 1f, 8f)), new Vector3(0.3f, 2f, 2f));
		GameObject hidden = Body(new Vector3(2f, 0.25f, 8f), warrior), body = Body(new Vector3(0f, 0.25f, 6f), warrior);
		for (int i = 0; i < 150 && !p.GetComponent<Animation>().IsPlaying("Move3"); i++) Host.Step();
		// The visible body vanishes after the move starts, and the hidden one must stay unraised
		// through four seconds.
		Object.Destroy(body);
		Host.Run(4f);
		Assert.True(hidden != null && GameObject.Find("Enemy(Clone)") == null);
	}

	[Fact]
	public void ThePyromancerThrowsAHomingFireballBurnsRaisesAFirewallAndExplodes()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		GameObject ball = Fx(null, "Fireball", "DamageArea");
		Host.Add<DamageArea>(ball);
		Host.Box(ball, Vector3.one * 0.5f, true);
		SkeletonPyromancerFireball homing = Host.Add<SkeletonPyromancerFireball>(ball);
		homing.forwardSpeed = 8f;
		homing.rotationSpeed = 5f;
		homing.duration = 1.5f;
		SkeletonPyromancerFoundPlayerBehavior p = Pyromancer(new Vector3(0f, 0f, 8f), ball);
		EnemyBasicAI ai = p.GetComponent<EnemyBasicAI>();
		Fighters.Clips(ai, 1f, "DeadPyromancer");
		SkeletonPyromancerDeadBehavior dead = Host.Add<SkeletonPyromancerDeadBehavior>(p.gameObject);
		dead.explosion = Fx(p.transform, "Explosion");
		ai.deathScript = dead;
		Animation anim = p.GetComponent<Animation>();
		for (int i = 0; i < 150 && !anim.IsPlaying("Move2"); i++) Host.Step();
		// Until Move2 throws it, the pooled fireball waits hidden in the left hand.
		Assert.True(!ball.activeSelf && ball.transform.parent == p.transform.Find("Armature/Item_L"));
		Host.Run(0.4f);
		Assert.True(ball.activeSelf && ball.transform.parent == null);
		// Moving the player off the ball's line forces the ball to home in. After 1.5 s it has hit
		// once (health 9) and gone inactive.
		player.transform.position = new Vector3(3f, 1f, 3f);
		Host.Run(1.5f);
		Assert.True(player.health == 9f && !ball.activeSelf);
		// The player is now 1.4 from the pivot at (0, 1, 8), inside flameRange 2, so Move0 and the
		// flame follow.
		player.transform.position = new Vector3(0f, 1f, 6.6f);
		Host.Run(0.3f);
		Assert.True(anim.IsPlaying("Move0") && p.transform.Find("HadesFlame").gameObject.activeSelf);
		Host.Run(2.4f);
		Transform wall = GameObject.Find("HadesFirewallBase").transform;
		// The raised firewall is detached into the world with all five parts active, and 2.1 s
		// later it is back under the pyromancer with every part off.
		Assert.True(anim.IsPlaying("Move1") && wall.parent == null && wall.Cast<Transform>().All(t => t.gameObject.activeSelf));
		Host.Run(2.1f);
		Assert.True(wall.parent == p.transform && wall.Cast<Transform>().All(t => !t.gameObject.activeSelf));
		ai.Die();
		Host.Run(1.1f);
		// Dying removes the tag and releases the explosion into the world. A second later the
		// pyromancer and its pooled ball are both gone.
		Assert.True(p.tag == "Untagged" && dead.explosion.activeSelf && dead.explosion.transform.parent == null);
		Host.Run(1f);
		Assert.True(p == null && ball == null);
	}

	[Fact]
	public void AFirewallCastWhenThePyromancerIsDestroyedGoesWithIt()
	{
		Fighters.Player(Vector3.zero);
		// The pivot is about 4.1 from the player, between flameRange 2 and firewallRange 5, so the
		// pyromancer raises the firewall.
		SkeletonPyromancerFoundPlayerBehavior p = Pyromancer(new Vector3(0f, 0f, 4f));
		for (int i = 0; i < 150 && !p.GetComponent<Animation>().IsPlaying("Move1"); i++) Host.Step();
		Host.Run(0.5f);
		GameObject wall = GameObject.Find("HadesFirewallBase");
		Assert.True(wall.transform.parent == null && wall.transform.GetChild(4).gameObject.activeSelf);
		// The wall is detached when its caster is destroyed, yet it must still disappear within 3
		// s.
		Object.Destroy(p.gameObject);
		Host.Run(3f);
		Assert.True(wall == null);
	}
}
