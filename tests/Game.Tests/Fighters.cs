using System.Linq;
using StandIn;
using UnityEngine;

/// <summary>Scene pieces for fights: a player holding a sword on a floor, and a basic enemy with clips.</summary>
public static class Fighters
{
	public static readonly Vector3 Rest = new Vector3(0f, 2f, 0f), Reach = new Vector3(0f, 0f, 1.5f);

	const string PlayerClips = "Idle1 Idle2 Idle3 IdleAxe IdleBow IdleSpear IdleDeadEnd1 IdleDeadEnd2 Walk WalkBack Run SideWalkLeft SideWalkRight"
		+ " SideRunLeft SideRunRight SwimWalk Falling Block BlockHit Hurt HurtThrownFront HurtThrownBack ChangeWeapon GrabWeapon GrabItem GrabArrow Drink Throw";

	public static GameObject Particles(string name)
	{
		GameObject go = Host.Create(name);
		Host.SetDuration(Host.Add<ParticleSystem>(go), 0.5f);
		return Host.Prefab(go);
	}

	/// <summary>A floor (top at y=0), the "VirtualJoystick" object and the Player (layer 10: no sight line or projectile stops on it) standing at feet, who has picked up a sword
	/// (strength 1, attack clips 0.5 s; its hand "HandR" rests at Rest above the head).</summary>
	public static PlayerController Player(Vector3 feet)
	{
		Host.Box(Host.Create("Floor"), new Vector3(100f, 1f, 100f)).transform.position = new Vector3(0f, -0.5f, 0f);
		Host.Create("VirtualJoystick");
		GameObject go = Host.Create("Player", null, "Player");
		go.transform.position = feet + Vector3.up;
		go.layer = 10;
		PlayerController p = Host.Add<PlayerController>(go);
		Host.Add<CombatController>(go);
		GameObject theseus = Host.Create("Theseus", go.transform);
		Animation anim = Host.Add<Animation>(theseus);
		string[] attacks = (from d in new[] { "Frontal", "Horizontal", "Vertical" } from w in new[] { "Sword", "Axe", "Spear" } from i in "12" select d + "Attack" + w + i).ToArray();
		foreach (string n in PlayerClips.Split(' ').Concat(attacks)) Host.AddClips(anim, Host.Clip(n, n.Contains("Attack") ? 0.5f : 1f));
		p.itemR = Host.Create("HandR", theseus.transform).transform;
		p.itemR.localPosition = Rest;
		p.bloodFxPrefab = p.sparkFxPrefab = Particles("Blood");
		GameObject ragdoll = Host.Create("Ragdoll");
		Host.Add<Rigidbody>(Host.Create("Coluna", Host.Create("Root", Host.Create("ArmaduraTheseus", ragdoll.transform).transform).transform));
		p.ragdollPrefab = Host.Prefab(ragdoll);
		GameObject sword = Make("Sword", go.transform.position, "PlayerWeapon");
		Weapon weapon = Host.Add<Weapon>(sword);
		weapon.catchCollider = Host.Sphere(sword, 0.5f, true);
		weapon.damageCollider = Host.Box(sword, Vector3.one, true);
		weapon.damageCollider.enabled = false;
		weapon.targetGO = Host.Create("Glow", sword.transform);
		Host.Run(1.1f);
		return p;
	}

	/// <summary>A thrown or shot prefab (tag DamageArea, layer 2 so it blocks no sight line): a trigger box with a
	/// rigidbody, ApplyBallistics and a DamageArea.</summary>
	public static GameObject Projectile(string name, Vector3 size)
	{
		GameObject go = Host.Create(name, null, "DamageArea");
		go.layer = 2;
		Host.Add<Rigidbody>(go);
		Host.Add<ApplyBallistics>(go);
		Host.Add<DamageArea>(go);
		Host.Box(go, size, true);
		return Host.Prefab(go);
	}

	/// <summary>The player presses FrontalAttack; the clip swings the sword hand to Reach (or to reach) for 0.1 s and back.</summary>
	public static void Strike(PlayerController p, Vector3? reach = null)
	{
		Host.Press("FrontalAttack");
		Host.Step();
		p.itemR.localPosition = reach ?? Reach;
		Host.Run(0.1f);
		p.itemR.localPosition = Rest;
		Host.Step();
	}

	/// <summary>An enemy (tag Enemy, layer 9, a 1x2x1 box standing at feet) with the default idle, found-player
	/// (attackRange 1.5, attackInterval 2) and dead behaviours; clips Idle, Walk, Run, Hurt, Death and Attack (1 s),
	/// its one combat move (strength 1) enabling a "Claw" DamageArea in front of it. Without defaultBehaviours the scene gives its own.</summary>
	public static EnemyBasicAI Enemy(Vector3 feet, float health = 3f, bool defaultBehaviours = true)
	{
		GameObject go = Make("Enemy", feet, "Enemy");
		go.layer = 9;
		Host.SetCollider(Host.Box(go, new Vector3(1f, 2f, 1f)), Vector3.up, false);
		EnemyBasicAI ai = Host.Add<EnemyBasicAI>(go);
		AnimationClip attack = Host.Clip("Attack", 1f), death = Host.Clip("Death", 1f);
		ai.walkClip = Host.Clip("Walk", 1f);
		ai.runClip = Host.Clip("Run", 1f);
		ai.hurtClip = Host.Clip("Hurt", 0.5f);
		Host.AddClips(ai.GetComponent<Animation>(), Host.Clip("Idle", 1f), ai.walkClip, ai.runClip, ai.hurtClip, attack, death);
		ai.health = health;
		ai.visionRange = 10f;
		ai.walkSpeed = 1f;
		ai.runSpeed = 2f;
		ai.rotationSpeed = 5f;
		ai.wayPoints = new Transform[0];
		ai.onHitParticles = ai.onBlockParticles = Particles("Sparks");
		GameObject claw = Make("Claw", new Vector3(0f, 1f, 1f), "DamageArea", go.transform);
		Host.Box(claw, Vector3.one, true);
		claw.SetActive(false);
		ai.combatMoves = new[] { new CombatMove { animationClip = attack, strength = 1f, enableGameObjects = new[] { claw } } };
		if (!defaultBehaviours) return ai;
		ai.idleScript = Host.Add<DefaultIdleBehavior>(go);
		DefaultFoundPlayerBehavior found = Host.Add<DefaultFoundPlayerBehavior>(go);
		found.attackRange = 1.5f;
		found.attackInterval = 2f;
		ai.playerFoundScript = found;
		DefaultDeadBehavior dead = Host.Add<DefaultDeadBehavior>(go);
		dead.deathClip = death;
		dead.deathClipDestroyAfter = 2f;
		ai.deathScript = dead;
		return ai;
	}

	/// <summary>Gives the enemy combat moves "Move0".."Move{n-1}" (strength 1, clips of the given lengths), each enabling the Claw.</summary>
	public static void Moves(EnemyBasicAI ai, params float[] lengths)
	{
		GameObject[] claw = ai.combatMoves[0].enableGameObjects;
		ai.combatMoves = lengths.Select((l, i) => new CombatMove { animationClip = Host.Clip("Move" + i, l), strength = 1f, enableGameObjects = claw }).ToArray();
		Host.AddClips(ai.GetComponent<Animation>(), ai.combatMoves.Select(m => m.animationClip).ToArray());
	}

	/// <summary>More clips of the enemy's Animation, each of length s.</summary>
	public static void Clips(EnemyBasicAI ai, float length, params string[] names)
	{
		Host.AddClips(ai.GetComponent<Animation>(), names.Select(n => Host.Clip(n, length)).ToArray());
	}

	/// <summary>The bone at this path under root, made with the missing parts (blank placeholders) on the way.</summary>
	public static Transform Bone(Transform root, string path)
	{
		foreach (string part in path.Split('/')) root = root.Find(part) ?? Host.Create(part, root).transform;
		return root;
	}

	static GameObject Make(string name, Vector3 position, string tag, Transform parent = null)
	{
		GameObject go = Host.Create(name, parent, tag);
		go.transform.localPosition = position;
		return go;
	}
}
