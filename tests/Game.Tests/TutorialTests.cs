using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Jobs 17-18: the tutorial's objectives, confirm-triggers and Nisos; hostages, look-at, random idles, the rat.
public class TutorialTests : Scene
{
	const string Clips = "FrontalAttackSword1 FrontalAttackSword2 HorizontalAttackSword1 HorizontalAttackSword2 VerticalAttackSword1 VerticalAttackSword2 Throw FrontalAttackAxe1 HorizontalAttackAxe1 HorizontalAttackAxe2 VerticalAttackAxe1 VerticalAttackAxe2 FrontalAttackSpear1 FrontalAttackSpear2 HorizontalAttackSpear1 HorizontalAttackSpear2 VerticalAttackSpear1 VerticalAttackSpear2 Block BlockHit Hurt IdleDeadEnd1 IdleDeadEnd2 ChangeWeapon Walk WalkBack Idle1 Idle2 Idle3";

	public TutorialTests()
	{
		GlobalProperties.mobile = GlobalProperties.useJoystick = GlobalProperties.useNavSys = false;
		I18nTextLoader.SetLanguage(0);
	}

	// The hero on a floor, with the joystick object and combat controller its Awake looks for.
	static PlayerController Player(Vector3 position)
	{
		Host.Add<VirtualJoystick>(Make("VirtualJoystick")).actionButtons = new ActionButton[0];
		Host.Box(Make("Floor", new Vector3(0f, -0.5f, 0f)), new Vector3(100f, 1f, 100f));
		GameObject go = Make("Player", position, "Player");
		PlayerController player = Host.Add<PlayerController>(go);
		Host.Add<CombatController>(go);
		Host.AddClips(Host.Add<Animation>(Make("Theseus", parent: go.transform)), Clips.Split(' ').Select(n => Host.Clip(n, 1f)).ToArray());
		player.itemR = Make("ItemR", new Vector3(0f, 0f, 0.6f), parent: go.transform).transform;
		return player;
	}

	static T Trigger<T>(string name, Vector3 position, float size) where T : Component
	{
		GameObject go = Make(name, position);
		Host.Box(go, Vector3.one * size, true);
		return Host.Add<T>(go);
	}

	static void Walk(float vertical, float seconds)
	{
		Host.SetAxis("Vertical", vertical);
		Host.Run(seconds);
		Host.SetAxis("Vertical", 0f);
	}

	static Objective Step(int textId, GameObject[] inputs, params GameObject[] enable)
	{
		return new Objective { textId = textId, eventInputs = inputs, enableObjects = enable, disableObjects = new GameObject[0] };
	}

	[Fact]
	public void WalkingIntoTheTriggerCompletesTheObjective()
	{
		PlayerController player = Player(new Vector3(0f, 1f, 0f));
		ConfirmCollision zone = Trigger<ConfirmCollision>("Zone", new Vector3(0f, 1f, 2.5f), 1f);
		GameObject gate = Make("Gate");
		gate.SetActive(false);
		GUIText text = Host.Add<GUIText>(Make("CurrentObjective"));
		Objectives objectives = Host.Add<Objectives>(Make("Objectives"));
		objectives.objectives = new[] { Step(3, new[] { zone.gameObject }, gate), Step(4, new GameObject[0]) };
		objectives.objectives[0].lockPlayer = true;
		objectives.objectiveTextStartPosition = new Vector3(0f, 1f, 0f);
		objectives.objectiveTextEndPosition = new Vector3(0f, 0.8f, 0f);
		objectives.objectiveTextInterval = 1f;
		Walk(1f, 0.5f);
		Assert.Equal(0, objectives.currentObjectiveNumber);
		Walk(1f, 1f);
		Assert.True(zone.confirm);
		Assert.Equal(1, objectives.currentObjectiveNumber);
		Assert.True(gate.activeSelf);
		Assert.False(player.isControllable);
		Assert.Equal("Options", text.text);
		Host.Run(1.5f);
		Assert.Equal(new Vector3(0f, 0.8f, 0f), text.transform.localPosition);
		Assert.Equal(1, objectives.currentObjectiveNumber);
	}
}
