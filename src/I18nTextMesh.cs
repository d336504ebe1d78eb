/*
 * Shows the loaded string for textId in the attached TextMesh, refreshing on Start, on enable and
 * on each language change signalled by I18nTextLoader; a negative textId leaves the text alone.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(TextMesh))]
public class I18nTextMesh : MonoBehaviour {
	public int textId = -1;
	private TextMesh textComponent;

	public void Awake() {
		textComponent = this.GetComponent<TextMesh>();
		I18nTextLoader.AddListener(this.gameObject);
	}

	public void Start () {
		CheckLang();
	}

	public void OnEnable() {
		CheckLang();
	}

	public void LangUpdated() {
		CheckLang();
	}

	private void CheckLang() {
		if (textId >= 0)
			textComponent.text = I18nTextLoader.GetI18nText(textId);
	}
}
