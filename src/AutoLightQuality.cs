using UnityEngine;

/// <summary>
/// At lower quality levels the light is forced to per-pixel only while the player is inside its
/// sphere trigger.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(Light))]
[RequireComponent(typeof(SphereCollider))]
public class AutoLightQuality : MonoBehaviour {

	/// <summary>
	/// At or above this quality level the light is always per-pixel and this component turns itself
	/// off.
	/// </summary>
	public int minForcedQualityLevel = 3;

	float radius;

	public virtual void Start () {

		//Check if the light is needed just wthen player is near.
		if(QualitySettings.GetQualityLevel() >= minForcedQualityLevel){
			//The light is always active.
			light.renderMode = LightRenderMode.ForcePixel;

			//Disable self component.
			this.enabled = false;
		}
		else
			light.renderMode = LightRenderMode.Auto;

		// The starting radius is saved so the enlarged trigger can be put back.
		radius = GetComponent<SphereCollider>().radius;
	}

	// Trigger messages reach this component even once Start has turned it off; then it stays out.
	public virtual void OnTriggerEnter (Collider other) {

		if(enabled && other.CompareTag("Player")){

			// The radius grows by 10% while inside, which stops the light flickering when the
			// player stands on the edge. Example: 10 becomes 11 until exit.
			light.renderMode = LightRenderMode.ForcePixel;
			GetComponent<SphereCollider>().radius = radius * 1.1f;
		}
	}

	public virtual void OnTriggerExit (Collider other) {

		if(enabled && other.CompareTag("Player")){

			light.renderMode = LightRenderMode.Auto;
			GetComponent<SphereCollider>().radius = radius;
		}
	}
}
