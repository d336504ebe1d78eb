/*
 * Loads one language's strings from an XML text resource into a static id-to-text table and tells
 * registered GameObjects to refresh. SetLanguage rebuilds the table only when the index changes,
 * then walks the listeners. GetI18nText returns null before SetLanguage has run or when an id is
 * absent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class I18nTextLoader : MonoBehaviour {
	private static Hashtable texts;
	private static bool initialized = false;
	public static int currLang = -1;

	/// <summary>
	/// Indexed by SetLanguage's lang argument; the chosen name becomes the resource path I18n/
	/// followed by that name.
	/// </summary>
	private static string[] langFileNames = new string[] { 
		"en-us", 
		"pt-br",
		"de-de",
		"es-es",
		"it-it",
		"fr-fr",
		"ru-ru"
	};

	private static List<GameObject> listeners;

	public static void SetLanguage(int lang) {
		if(lang != currLang) {
			int id;
			string value;
			texts = new Hashtable();
			currLang = lang;
			TextAsset textFile = (TextAsset)Resources.Load("I18n/" + langFileNames[lang], typeof(TextAsset));
			
			if(textFile != null) {
				System.IO.StringReader stringReader = new System.IO.StringReader(textFile.text);
				System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(stringReader);
				xmlReader.XmlResolver = null;
				xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
		
				while (xmlReader.Read()) {
					// Each element named text that has attributes adds an entry. The first
					// attribute is parsed as the integer id and the element's content is the
					// value, so a later duplicate id overwrites an earlier one.
					if (xmlReader.HasAttributes && xmlReader.Name == "text") {
						id = int.Parse(xmlReader.GetAttribute(0));
						value = xmlReader.ReadString();
						texts[id] = value;
					}
				}
			}
			
			if(listeners != null && listeners.Count > 0) {
				for(int i = 0; i < listeners.Count; i++) {
					GameObject listener = listeners[i];
					if(listener == null) {
						// Destroyed listeners are dropped, and i steps back so the element shifted
						// into this slot is not skipped.
						listeners.RemoveAt(i);
						i--;
						continue;
					}
					if(listener.GetComponent<I18nUIText>() != null) {
						I18nUIText i18nUIText = listener.GetComponent<I18nUIText>();
						i18nUIText.LangUpdated();
					} else if(listener.GetComponent<I18nGuiText>() != null) {
						I18nGuiText i18nGuiText = listener.GetComponent<I18nGuiText>();
						i18nGuiText.LangUpdated();
					} else if(listener.GetComponent<I18nTextMesh>() != null) {
						I18nTextMesh i18nTextMesh = listener.GetComponent<I18nTextMesh>();
						i18nTextMesh.LangUpdated();
					} else listener.SendMessage("LangUpdated", null, SendMessageOptions.DontRequireReceiver);
					
				}
			}
		}
		initialized = true;
	}

	public static string GetI18nText(int id) {
		if(initialized && texts.ContainsKey(id)) return (string)texts[id];
		else return null;
	}

	public static void AddListener(GameObject listener) {
		if(listeners == null) listeners = new List<GameObject>();
		listeners.Add(listener);
	}
}
