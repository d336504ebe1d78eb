/*
 * Tests the spider enemies, built on the shared Fighters helpers. Arachne builds the boss with
 * four combat moves, three clips, a trigger box and her idle and found-player behaviors; Cocoon
 * adds a disabled cocoon death behavior aimed at her. The tests check her intro walk and cocoon
 * damage, her leap, block, bite and return home, and a small spider's web throw and retrieval.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 22: the Arachne boss, small spiders and cocoons.
public class SpiderTests : Scene
{
	static EnemyBasicAI Arachne(Vector3 feet)
	{
		EnemyBasicAI ai = Fighters.Enemy(feet, 20f, false);
		Fighters.Moves(ai, 1f, 1f, 1f, 1f);
		Fighters.Clips(ai, 1f, "StandUp", "Jumping", "Falling");
		Host.SetCollider(Host.Box(ai.gameObject, new Vector3(1.2f, 2.2f, 1.2f)), Vector3.up, true);
		ai.idleScript = Host.Add<ArachneIdleBehavior>(ai.gameObject);
		ArachneFoundPlayerBehavior found = Host.Add<ArachneFoundPlayerBehavior>(ai.gameObject);
		// A bite range of 2 and a jump window of 4 to 8. The leap test starts her 7 units from the
		// player, inside that window.
		found.attackRange = 2f;
		found.attackInterval = 1f;
		found.jumpMinDist = 4f;
		found.jumpMaxDist = 8f;
		ai.playerFoundScript = found;
		return ai;
	}

	static SpiderCocoonDeathBehavior Cocoon(EnemyBasicAI arachne, GameObject prefab)
	{
		SpiderCocoonDeathBehavior c = Host.Add<SpiderCocoonDeathBehavior>(Make("Cocoon", new Vector3(3f, 0f, 3f)));
		// Left disabled so the cocoon's death runs only when the test enables it, after the intro.
		c.enabled = false;
		c.arachneAI = arachne;
		c.hitDamage = 5f;
		c.prefab = prefab;
		c.instanceTransform = c.transform;
		return c;
	}

	[Fact]
	public void ArachneWalksInAndACocoonsDeathHurtsHer()
	{
		Fighters.Player(Vector3.zero);
		EnemyBasicAI a = Arachne(new Vector3(0f, 0f, -14f));
		// Her AI starts off. ArachneIntro is expected to play StandUp, walk her through the
		// waypoints and then switch the AI on through enableMe.
		a.enabled = false;
		ArachneIntro intro = Host.Add<ArachneIntro>(a.gameObject);
		intro.wayPoints = new[] { new Vector3(0f, 0f, -13f), new Vector3(1f, 0f, -12f) };
		intro.speed = 4f;
		intro.enableMe = a;
		// The bare cocoon has no Arachne and no prefab. Both cocoons are expected to be destroyed,
		// and only the real one costs Arachne its hitDamage of 5, taking her health from 20 to 15.
		SpiderCocoonDeathBehavior cocoon = Cocoon(a, Fighters.Particles("Liquid")), bare = Cocoon(null, null);
		Host.Step();
		Assert.True(a.GetComponent<Animation>().IsPlaying("StandUp"));
		Host.Run(2f);
		Assert.True(a.enabled);
		Assert.InRange(Vector3.Distance(new Vector3(1f, 0f, -12f), a.transform.position), 0f, 0.15f);
		cocoon.enabled = bare.enabled = true;
		Host.Step();
		Assert.Equal(15f, a.health);
		Assert.True(cocoon == null && bare == null);
	}

	[Fact]
	public void ArachneLeapsBlocksBitesAndGoesHome()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI a = Arachne(new Vector3(0f, 0f, 7f));
		a.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		a.checkForPlayerInterval = 0.5f;
		((ArachneIdleBehavior)a.idleScript).defaultPosition = new Vector3(5f, 0f, 5f);
		Animation anim = a.GetComponent<Animation>();
		Host.Run(0.2f);
		Assert.True(a.jumping && anim.IsPlaying("Jumping"));
		Host.Run(0.3f);
		Host.Box(Make("Mist", a.transform.position), Vector3.one * 3f, true);
		Host.Run(0.2f);
		Assert.True(a.jumping);
		Host.Run(1.6f);
		Assert.False(a.jumping);
		// Landing is expected to zero her rigidbody velocity and to leave her past the player at
		// the origin (z below 0).
		Assert.Equal(Vector3.zero, a.rigidbody.velocity);
		Assert.True(a.transform.position.z < 0f);
		Host.Press("FrontalAttack");
		Host.Step();
		Assert.True(a.blocking && anim.IsPlaying("Move3"));
		// Brought inside the 2-unit attackRange; after the 1-second attackInterval she should be
		// attacking and no longer blocking.
		a.transform.position = new Vector3(0f, 0f, 1.5f);
		Host.Run(1.1f);
		Assert.True(a.attacking && !a.blocking);
		// With the player 40 units away, she is expected to go back to the idle script's
		// defaultPosition within 3 s.
		player.transform.position = new Vector3(0f, 1f, -40f);
		Host.Run(3f);
		Assert.True(a.idleScript.enabled);
		Assert.True(a.transform.position == new Vector3(5f, 0f, 5f));
	}

	[Fact]
	public void SpiderThrowsItsWebGetsItBackAndBites()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		EnemyBasicAI s = Fighters.Enemy(new Vector3(0f, 0f, 6f), 3f, false);
		Fighters.Moves(s, 1f, 1f);
		s.combatMoves[1].enableGameObjects = new GameObject[0];
		Fighters.Clips(s, 1f, "Jump", "Fall");
		s.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		s.visionRange = 20f;
		// The web starts as an inactive child at local (0, 1, 0.8) with a kinematic body that
		// detects no collisions. When thrown, it is expected to be unparented and flying and to
		// leave the player at health 9. Later it should come back under the spider at this same
		// local position.
		GameObject web = Make("Web", default, "DamageArea", s.transform);
		web.transform.localPosition = new Vector3(0f, 1f, 0.8f);
		Rigidbody body = Host.Add<Rigidbody>(web);
		body.isKinematic = true;
		body.detectCollisions = false;
		Host.Add<ApplyBallistics>(web);
		Host.Add<DamageArea>(web);
		Host.AddClips(Host.Add<Animation>(web), Host.Clip("Throw", 1f));
		Host.Box(web, Vector3.one * 0.3f, true);
		web.SetActive(false);
		SpiderFoundPlayerBehavior found = Host.Add<SpiderFoundPlayerBehavior>(s.gameObject);
		found.closeAttackRange = 1.5f;
		found.secureRange = 4f;
		found.attackInterval = found.throwWebInterval = 1f;
		found.web = web;
		s.playerFoundScript = found;
		Host.Run(1.1f);
		Assert.True(s.GetComponent<Animation>().IsPlaying("Move1"));
		Host.Run(0.5f);
		Assert.True(web.activeSelf && web.transform.parent == null);
		Assert.True(web.GetComponent<ApplyBallistics>().flying);
		Host.Run(0.5f);
		Assert.Equal(9f, player.health);
		Host.Run(1.5f);
		Assert.True(!web.activeSelf && web.transform.parent == s.transform);
		Assert.True(web.transform.localPosition == new Vector3(0f, 1f, 0.8f));
		// At 1.2 units the spider is inside closeAttackRange 1.5, so the test expects the Move0
		// bite instead of a throw.
		s.transform.position = new Vector3(0f, 0f, 1.2f);
		Host.Run(0.2f);
		Assert.True(s.GetComponent<Animation>().IsPlaying("Move0"));
	}
}
