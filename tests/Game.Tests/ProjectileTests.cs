/*
 * Runs arrow traps, damage areas and breakable props in small scenes and checks the results. Each
 * test builds its objects with Host and Fighters, advances the scene with Step or Run, then checks
 * velocity, health, playing clips and which objects still exist. Prop places each target in front
 * of a player standing at the origin, so a sword strike reaches it.
 */
using StandIn;
using UnityEngine;
using Xunit;

// Job 21: projectiles, damage areas, arrow traps and breakable props.
public class ProjectileTests : Scene
{
	[Fact]
	public void AnArrowTrapShootsThroughThePlayerAndStopsInTheWall()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		GameObject wall = Host.Create("Wall");
		// The wall's box spans z -3.5 to -2.5, so an arrow stopped in it should end between -3 and
		// -2.4, as the last assertion checks.
		wall.transform.position = new Vector3(0f, 1f, -3f);
		Host.Box(wall, new Vector3(4f, 4f, 1f));
		GameObject sign = Host.Create("Sign");
		sign.layer = 9;
		sign.transform.position = new Vector3(0f, 1.5f, 4f);
		Host.Box(sign, Vector3.one * 0.5f);
		Host.AddClips(Host.Add<Animation>(sign), Host.Clip("Swing", 1f));
		Host.Add<AnimateOnHit>(sign).animationName = "Swing";
		GameObject trap = Host.Create("Trap");
		trap.transform.position = new Vector3(0f, 1.5f, 6f);
		// A 180 degree turn about y points the trap's forward along -z, through sign, player and
		// wall; with force 20 the test expects a velocity near (0, 0, -20).
		trap.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		// The arrow starts as the trap's child, and one step later it must be detached.
		GameObject arrow = Host.Create("Arrow", trap.transform, "DamageArea");
		Host.Box(arrow, Vector3.one * 0.2f, true);
		Rigidbody body = Host.Add<Rigidbody>(arrow);
		Host.Add<ApplyBallistics>(arrow);
		Host.Add<DamageArea>(arrow).attackStrength = 2f;
		Host.Add<Shoot>(trap).arrow = arrow;
		trap.GetComponent<Shoot>().force = 20f;
		Host.Step();
		Assert.Null(arrow.transform.parent);
		Assert.True(Vector3.Distance(new Vector3(0f, 0f, -20f), body.velocity) < 0.3f);
		Host.Run(0.1f);
		// In flight, the arrow is expected to point along its velocity to within one degree.
		Assert.True(Vector3.Angle(arrow.transform.forward, body.velocity) < 1f);
		Assert.True(sign.GetComponent<Animation>().IsPlaying("Swing"));
		Host.Run(0.3f);
		// Health 8 means the arrow's strength 2 was taken only once as it passed through the
		// player.
		Assert.Equal(8f, player.health);
		// Once stuck, the arrow must be frozen: it has no velocity, is kinematic and no longer
		// collides, so it cannot hit again.
		Assert.True(body.velocity == Vector3.zero && body.isKinematic && !body.detectCollisions);
		Assert.InRange(arrow.transform.position.z, -3f, -2.4f);
	}

	/// <summary>
	/// The box is one unit high and deep and sits on the ground at z 1.5. Its x and width let
	/// several props stand side by side.
	/// </summary>
	static T Prop<T>(string name, float x, float width) where T : MonoBehaviour
	{
		GameObject go = Host.Create(name);
		go.transform.position = new Vector3(x, 0.5f, 1.5f);
		Host.Box(go, new Vector3(width, 1f, 1f));
		return Host.Add<T>(go);
	}

	[Fact]
	public void ACrateSurvivesAtZeroHealthAndBreaksOnTheNextSwordHit()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		DestroyOnHit crate = Prop<DestroyOnHit>("Crate", 0f, 1f);
		crate.health = 1f;
		crate.onHitParticles = Fighters.Particles("Splinters");
		Host.Step();
		// Moving the sword into reach and back without a strike must not count as a hit: health
		// stays 1 and no splinters appear.
		player.itemR.localPosition = Fighters.Reach;
		Host.Run(0.1f);
		player.itemR.localPosition = Fighters.Rest;
		Host.Step();
		Assert.Equal(1f, crate.health);
		Assert.Null(GameObject.Find("Splinters(Clone)"));
		// A strike takes health from 1 to 0, but the crate survives at zero and only splinters.
		Fighters.Strike(player);
		Assert.Equal(0f, crate.health);
		Assert.NotNull(GameObject.Find("Splinters(Clone)"));
		Host.Run(0.5f);
		Fighters.Strike(player);
		// Unity's overloaded == is true for a destroyed object, so this shows the second strike
		// broke the crate.
		Assert.True(crate == null);
	}

	[Fact]
	public void StruckPropsHideOrTurnIntoRagdollsAndAPotWobblesOnlyWhenAttacked()
	{
		PlayerController player = Fighters.Player(Vector3.zero);
		// The three props are 0.3 wide and stand at x -0.35, 0 and 0.35, so a single strike
		// reaches all of them.
		DestroyOnHit hidden = Prop<DestroyOnHit>("Barrel", -0.35f, 0.3f), broken = Prop<DestroyOnHit>("Crate", 0f, 0.3f);
		hidden.health = broken.health = 0.5f;
		hidden.onlyInactivate = true;
		broken.ragdollPrefab = Host.Prefab(Host.Create("Planks"));
		AnimateOnHit pot = Prop<AnimateOnHit>("Pot", 0.35f, 0.3f);
		pot.animationName = "Wobble";
		Host.AddClips(Host.Add<Animation>(pot.gameObject), Host.Clip("Wobble", 1f));
		Host.Step();
		player.itemR.localPosition = Fighters.Reach;
		Host.Run(0.1f);
		player.itemR.localPosition = Fighters.Rest;
		// A sword passing through the pot without an attack must not start Wobble.
		Assert.False(pot.GetComponent<Animation>().IsPlaying("Wobble"));
		Host.Step();
		Fighters.Strike(player);
		Assert.True(pot.GetComponent<Animation>().IsPlaying("Wobble"));
		// onlyInactivate keeps the barrel object but deactivates it. The crate, which has a
		// ragdollPrefab, is destroyed, and a Planks copy takes its place.
		Assert.True(hidden != null && !hidden.gameObject.activeSelf);
		Assert.True(broken == null);
		GameObject ragdoll = GameObject.Find("Planks(Clone)");
		Assert.Equal(new Vector3(0f, 0.5f, 1.5f), ragdoll.transform.position);
	}
}
