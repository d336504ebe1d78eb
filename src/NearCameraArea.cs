using UnityEngine;

public class NearCameraArea : MonoBehaviour
{
	private GameController gameController;
	public float walkHeight;
	public float runHeight;
	public float walkDistance;
	public float runDistance;
	/// <summary>
	/// Starts at -1 so the first FixedUpdate does not treat the area as active.
	/// </summary>
	private float insideCheck = -1f;
	public virtual void Start()
	{
		gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
	}
	// Note that a NearCamera cannot trigger a CameraArea, and vice versa
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			// The player keeps this area alive for half a second past the latest trigger event;
			// FixedUpdate clears it once that lapses.
			insideCheck = (Time.fixedTime + 0.5f);
			gameController.SetNearCameraArea(this);
		}
	}
	// In case the player is too close to the border and OnTriggerEnter doesn't get
	// called by the physics engine
	public virtual void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			insideCheck = (Time.fixedTime + 0.5f);
			gameController.SetNearCameraArea(this);
		}
	}
	// Check if the liveness of the NearCameraArea could not be detected
	public virtual void FixedUpdate()
	{
		// Only clears the area if it is still the current one, so a newer area set by another
		// trigger is left alone.
		if (insideCheck < Time.fixedTime && gameController != null && gameController.GetNearCameraArea() == this)
		{
			gameController.SetNearCameraArea(null);
			insideCheck = -1;
		}
	}
	// In case the player doesn't leave any trigger and the view area gets disabled
	public virtual void OnDisable()
	{
		if (gameController != null && gameController.GetNearCameraArea() == this)
		{
			gameController.SetNearCameraArea(null);
			insideCheck = -1;
		}
	}
}
