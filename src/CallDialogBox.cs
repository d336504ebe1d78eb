/*
 * When the Unity event chosen in @event fires, instantiates dialogPrefab and passes the text and
 * callback names to its DialogBoxController. Trigger events count only for colliders tagged
 * colliderTag. Awake registers with I18nTextLoader so that LangUpdated can refresh the localized
 * text.
 */
using UnityEngine;

[System.Serializable]
public class CallDialogBox : MonoBehaviour 
{
	public GameObject dialogPrefab;
	public bool infoOnly;
	
	public Transform callbackTransform;
	public string callbackConfirmMethod;
	public string callbackCancelMethod;
	
	/// <summary>
	/// A negative id skips the I18nTextLoader lookup, so the dialog gets whatever text already
	/// holds.
	/// </summary>
	public int textId = -1;
	public ActivationEvent @event = ActivationEvent.OnClick;

	public string colliderTag = "Player";

	private string text;
	/// <summary>
	/// The live dialog instance. While it exists, Open does nothing; after it is destroyed, Unity's
	/// null check lets Open create a new one.
	/// </summary>
	private GameObject dialogGO;

    void Awake ()
	{
		I18nTextLoader.AddListener(gameObject);
		if (@event == ActivationEvent.Awake) Open();
	}
	void Start () 
	{
        if (@event == ActivationEvent.Start) Open();
	}
	void OnClick () 
	{
		if (@event == ActivationEvent.OnClick) Open();
	}
	void OnTriggerEnter (Collider other) 
	{
		if (@event == ActivationEvent.OnTriggerEnter && other.CompareTag(colliderTag)) Open();
	}
	void OnTriggerExit (Collider other) 
	{
		if (@event == ActivationEvent.OnTriggerExit && other.CompareTag(colliderTag)) Open();
	}
	void OnEnable () 
	{
		if (@event == ActivationEvent.OnEnable) Open();
	}
	void OnDisable () 
	{
		if (@event == ActivationEvent.OnDisable) Open();
	}

	void LangUpdated ()
	{
		if (textId >= 0) text = I18nTextLoader.GetI18nText(textId);
	}

	public void Open ()
	{
		if (dialogGO == null) {
			dialogGO = (GameObject) Instantiate(dialogPrefab);
			DialogBoxController control = dialogGO.GetComponent<DialogBoxController>();
			// The text is looked up again when the dialog opens, so it matches the current
			// language.
			if (textId >= 0) text = I18nTextLoader.GetI18nText(textId);
			control.DialogBox(text, callbackTransform, callbackConfirmMethod, callbackCancelMethod, infoOnly);
		}
	}
}
