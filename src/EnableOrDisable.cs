using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnableOrDisable : MonoBehaviour
{
	public GameObject[] enableGameObjects;
	public GameObject[] disableGameObjects;
	public ActivationEvent @event = ActivationEvent.OnClick;

	public string colliderTag = "Player";
	public bool mobileOnly = false;
	public bool demoOnly = false;

	public float wait = 0;

	private bool apply;
	
	void Awake ()
	{
		// demoOnly wins over everything and turns the component off; mobileOnly makes it follow
		// GlobalProperties.mobile as read once in Awake, so later changes to that flag are
		// ignored.
		apply = demoOnly ? false : (mobileOnly ? GlobalProperties.mobile : true);

		// Only the handler matching the chosen event acts; a wait of zero or less applies the
		// change in the same frame.
		if (apply && @event == ActivationEvent.Awake) {
			if (wait <= 0) {
				EnableGameObjects();
				DisableGameObjects();
			}
			else StartCoroutine(ParallelExecution());
		}
	}
	void Start() 
	{
		if (apply && @event == ActivationEvent.Start) {
			if (wait <= 0) {
				EnableGameObjects();
				DisableGameObjects();
			}
			else StartCoroutine(ParallelExecution());
		}
	}
	/// <summary>
	/// OnClick is not a Unity callback; it runs only when something sends it this message, for
	/// example ButtonPressed.
	/// </summary>
	void OnClick() 
	{
		if (apply && @event == ActivationEvent.OnClick) {
			if (wait <= 0) {
				EnableGameObjects();
				DisableGameObjects();
			}
			else StartCoroutine(ParallelExecution());
		}
	}
	void OnTriggerEnter(Collider other) 
	{
		if (apply && @event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag)) {
			if (wait <= 0) {
				EnableGameObjects();
				DisableGameObjects();
			}
			else StartCoroutine(ParallelExecution());
		}
	}
	void OnTriggerExit(Collider other) 
	{
		if (apply && @event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag)) {
		if (wait <= 0) {
				EnableGameObjects();
				DisableGameObjects();
			}
			else StartCoroutine(ParallelExecution());
		}
	}
	void OnEnable() 
	{
		if (apply && @event == ActivationEvent.OnEnable) {
			if (wait <= 0) {
				EnableGameObjects();
				DisableGameObjects();
			}
			else StartCoroutine(ParallelExecution());
		}
	}
	void OnDisable() 
	{
		if (apply && @event == ActivationEvent.OnDisable) {
		if (wait <= 0) {
				EnableGameObjects();
				DisableGameObjects();
			}
			else StartOnGameController();
		}
	}
	void OnDestroy() 
	{
		if (apply && @event == ActivationEvent.OnDestroy) {
		if (wait <= 0) {
				EnableGameObjects();
				DisableGameObjects();
			}
			else StartOnGameController();
		}
	}
	
	/// <summary>
	/// Runs on this component, so the delayed change is lost if this object is disabled or
	/// destroyed before the wait ends; for OnDisable and OnDestroy it runs on the GameController.
	/// </summary>
	IEnumerator ParallelExecution ()
	{
		yield return new WaitForSeconds(wait);

		EnableGameObjects();
		DisableGameObjects();
	}

	/// <summary>
	/// OnDisable and OnDestroy come as this object goes inactive or away, which stops or refuses its
	/// own coroutines, so the wait runs on the scene's active GameController when there is one.
	/// </summary>
	void StartOnGameController ()
	{
		GameObject controller = GameObject.FindWithTag("GameController");
		MonoBehaviour runner = controller != null ? controller.GetComponent<GameController>() : null;
		(runner != null ? runner : this).StartCoroutine(ParallelExecution());
	}

	/// <summary>
	/// Null arrays and null entries are skipped, so empty slots in the inspector are harmless.
	/// </summary>
	public virtual void EnableGameObjects ()
	{
		if (enableGameObjects != null) {
			for (int i = 0; i < enableGameObjects.Length; i++) {
				GameObject go = enableGameObjects[i];
				if (go != null) go.SetActive(true);
			}
		}
	}

	public virtual void DisableGameObjects ()
	{
		if (disableGameObjects != null) {
			for (int i = 0; i < disableGameObjects.Length; i++) {
				GameObject go = disableGameObjects[i];
				if (go != null) go.SetActive(false);
			}
		}
	}
}
