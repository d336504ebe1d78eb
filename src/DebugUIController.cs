/*
 * A debug panel that, each time it is enabled, loads the player's stats, the current level and the
 * mobile flag into scrollbars and labels. The Set methods write them back when the UI calls them.
 * Scrollbar values from 0 to 1 map onto fixed ranges: health 0 to 50, attack strength 0 to 5,
 * attack speed 0 to 2, and level 0 to levelCount - 1. SetLevel and SetWeapon only record a choice,
 * which Apply then acts on.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class DebugUIController : MonoBehaviour 
{
	// Controls
	public Scrollbar maxHealthScrollbar;
	public Text maxHealthValue;
	public Scrollbar attackStrengthScrollbar;
	public Text attackStrengthValue;
	public Scrollbar attackSpeedScrollbar;
	public Text attackSpeedValue;
	public Scrollbar levelScrollbar;
	public Text levelValue;
	public Toggle mobileToggle;
	
	/// <summary>
	/// Found by tag in Awake. It stays null when no Player exists, and every stat method then does
	/// nothing.
	/// </summary>
	private PlayerController player;
	private SceneLoader sceneLoader;
	/// <summary>
	/// -1 means no weapon has been chosen; Apply spawns nothing until SetWeapon gives a
	/// non-negative id.
	/// </summary>
	private int weaponID = -1;
	private int level = -1;
	
	void Awake () 
	{
		GameObject playerGO = GameObject.FindWithTag("Player");
		if (playerGO != null) player = playerGO.GetComponent<PlayerController>();
		
		GameObject gameController = GameObject.FindWithTag("GameController");
		if (gameController != null) sceneLoader = gameController.GetComponent<SceneLoader>();
	}
	
	void OnEnable ()
	{
		LoadValues();
		LoadMobile();
	}
	
	public void SetWeapon (int weaponID_) 
	{
		weaponID = weaponID_;
	}
	
	void LoadValues () 
	{
		if (player != null) {
			maxHealthValue.text = string.Empty + player.maxHealth;
			// Reverses SetMaxHealth's mapping, which multiplies the scrollbar value by 50.
			maxHealthScrollbar.value = player.maxHealth / 50;

			attackStrengthValue.text = string.Empty + player.attackStrengthMultiplier;
			attackStrengthScrollbar.value = player.attackStrengthMultiplier / 5;
			
			attackSpeedValue.text = string.Empty + player.attackSpeedMultiplier;
			attackSpeedScrollbar.value = player.attackSpeedMultiplier / 2;
		}
		
		level = Application.loadedLevel;
		levelValue.text = string.Empty + level;
		// The cast avoids integer division: level 2 of 5 levels gives 2 / 4 = 0.5.
		levelScrollbar.value = (float) level / (Application.levelCount - 1); 
	}
	
	public void SetMaxHealth () 
	{
		if (player != null) {
			player.maxHealth = maxHealthScrollbar.value * 50;
			maxHealthValue.text = string.Empty + player.maxHealth;
		}
	}
	
	public void SetAttackStrength () 
	{
		if (player != null) {
			player.attackStrengthMultiplier = attackStrengthScrollbar.value * 5;
			attackStrengthValue.text = string.Empty + player.attackStrengthMultiplier;
		}
	}
	
	public void SetAttackSpeed () 
	{
		if (player != null) {
			player.attackSpeedMultiplier = attackSpeedScrollbar.value * 2;
			attackSpeedValue.text = string.Empty + player.attackSpeedMultiplier;
		}
	}
	
	public void SetLevel () 
	{
		// The result is truncated: with 5 levels, a value of 0.7 gives (int)(0.7 * 4) = 2.
		level = (int) (levelScrollbar.value * (Application.levelCount - 1));
		levelValue.text = string.Empty + level;
	}
	
	void LoadMobile () 
	{
		mobileToggle.isOn = GlobalProperties.mobile;
	}
	
	public void SetMobile () 
	{
		// Stored in PlayerPrefs as 1 or 0 and saved at once, and also copied into GlobalProperties
		// for the running session.
		PlayerPrefs.SetInt("mobile", mobileToggle.isOn ? 1 : 0);
		GlobalProperties.mobile = mobileToggle.isOn;
		PlayerPrefs.Save();
	}
	
	public void Apply () 
	{
		// A level change takes precedence; the weapon is spawned one unit above the player only
		// when staying on the loaded level.
		if (Application.loadedLevel != level) Application.LoadLevel(level);
		else if (player != null && sceneLoader != null && weaponID >= 0) {
			GameObject weapon = sceneLoader.GetPrefab(weaponID);
			Vector3 playerPosition = player.transform.position;
			Instantiate(weapon, playerPosition + Vector3.up, Quaternion.identity);
		}
	}
}
