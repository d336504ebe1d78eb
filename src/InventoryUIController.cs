/*
 * Fills the inventory screen's text fields from the Player-tagged object's PlayerController each
 * time the screen is enabled. If Awake found no such player, the fields stay as they were.
 */
using UnityEngine;

[System.Serializable]
public class InventoryUIController : MonoBehaviour {
	public UnityEngine.UI.Text maxHealthValue;
	public UnityEngine.UI.Text attackStrengthValue;
	public UnityEngine.UI.Text attackSpeedValue;
	public UnityEngine.UI.Text hostagesValue;
	public UnityEngine.UI.Text wavesValue;
	public UnityEngine.UI.Text itemsValue;

	private PlayerController player;

	public void Awake() {
		GameObject playerGO = GameObject.FindWithTag("Player");
		
		if(playerGO != null)
			this.player = playerGO.GetComponent<PlayerController>();
	}

	public void OnEnable() {
		LoadValues();
	}

	private void LoadValues() {
		if(this.player != null) {
			this.maxHealthValue.text = "" + this.player.maxHealth;
			this.attackStrengthValue.text = "" + Mathf.Round(player.attackStrengthMultiplier) + "x";
			this.attackSpeedValue.text = "" + Mathf.Round(player.attackSpeedMultiplier) + "x";
			this.hostagesValue.text = "" + this.player.hostagesRescued + "/13";
			// A missing key reads as 0, so the shown value is the stored index plus one; for
			// example, 4 shows as 5.
			this.wavesValue.text = "" + (PlayerPrefs.GetInt("maxWaveIndex") + 1);
			
			this.itemsValue.text = "";
			if(player.currentWeapon1 != null)
				this.itemsValue.text += player.currentWeapon1.name + "\n";
			if(player.currentWeapon2 != null)
				this.itemsValue.text += player.currentWeapon2.name + "\n";
			
			for(int i = 0; i < player.inventory.length; i++) {
				GameObject item = (GameObject)player.inventory[i];
				this.itemsValue.text += item.name + "\n";
			}
			
			// Unity names instantiated copies with a (Clone) suffix, and stripping it leaves the
			// plain item names.
			this.itemsValue.text = this.itemsValue.text.Replace("(Clone)", "");
		}
	}
}
