/*
 * Fills a Text or TextMesh on the same object, or both, with the localized keyName placed between
 * preText and posText. The text refreshes on each language change. The handler is subscribed in
 * Start and removed in OnDestroy, but only while a manager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class TextLangUI : MonoBehaviour {

	public string keyName;
	public string preText;
	public string posText;
	private Text text;
	private TextMesh textMesh;

	void Start () {
		text = GetComponent<Text>();
		textMesh = GetComponent<TextMesh>();
		var languageManager = LanguageManager.Instance;
		languageManager.OnChangeLanguage += OnChangeLanguage;
		OnChangeLanguage(languageManager);		
	}

	void OnDestroy () {
		if(LanguageManager.HasInstance)
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
	}

	private void OnChangeLanguage(LanguageManager languageManager){
		if(textMesh != null)
			textMesh.text = preText+LanguageManager.Instance.GetTextValue(keyName)+posText;
		if(text != null)
			text.text = preText+LanguageManager.Instance.GetTextValue(keyName)+posText;	
	}
}
