using UnityEngine;

/// <summary>
/// Adds or removes an item when the player enters the trigger. The linked script is enabled only
/// when the player reports success.
/// </summary>
[System.Serializable]
public class AddRemoveItem : MonoBehaviour {

	//Logic
	private PlayerController player;
	public MonoBehaviour trigger; //The script to be enabled after addition or remove.

	//The item to be added or removed.
	public GameObject item;

	//Removal or addition of item by entering trigger.
	public ItemAction action;

	/// <summary>
	/// Each entry tries again, so a failed add or remove can succeed on a later entry.
	/// </summary>
	public virtual void OnTriggerEnter (Collider other) {

		if(other.CompareTag("Player")){

			//Cache player reference.
			player = other.GetComponent<PlayerController>();

			//When item is added / removed successfully, enable some cutscene.
			if(action == ItemAction.Add && player.AddItem(item)){
				// The trigger is optional, and the item change still happens without it.
				if(trigger != null)
					trigger.enabled = true;
			}
			else if(action == ItemAction.Remove && player.RemoveItem(item)){
				if(trigger != null)
					trigger.enabled = true;
			}
		}
	}
}
