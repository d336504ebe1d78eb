using UnityEngine;

/// <summary>
/// When this object starts it spawns the particles, damages the linked enemy and destroys itself.
/// It is meant to be enabled or instantiated at the moment of the cocoon's death.
/// </summary>
[System.Serializable]
public class SpiderCocoonDeathBehavior : MonoBehaviour {

	//********************************
	// Instanciate particles
	//********************************

	public GameObject prefab; //The particles prefab.
	public Transform instanceTransform; //The position and ratation of instance.

	//********************************
	// Communicate with EnemyBasicAI
	//********************************

	public EnemyBasicAI arachneAI; //The enemy that gets hit when this cocoon dies.
	/// <summary>
	/// Passed straight to Hit, with an up direction and identity rotation.
	/// </summary>
	public float hitDamage; //How much damage that enemy receives when this cocoon dies.

	public Vector3 rotation;  //Spawned particle rotation

	//Play every stuff needed.
	public virtual void Start () {

		//Game side: Insert and play EnemyDeathLiquid clone. behaviour.
		if(prefab != null)
			Instantiate(prefab, instanceTransform.position, Quaternion.Euler(rotation));

		//Communicate with EnemyBasicAI.cs to parse how mucha damage does this item does when player get hit with it.
		if(arachneAI != null)
			arachneAI.Hit(Vector3.up, Quaternion.identity, hitDamage);

		//Game object: Destroy enemy gameobject
		Destroy(gameObject);
	}
}
