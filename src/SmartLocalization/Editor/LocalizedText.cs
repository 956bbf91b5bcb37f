using UnityEngine;

using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	/// <summary>
	/// Localized text.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour
	{

		/// <summary>
		/// Text Object which value will be localized
		/// </summary>
		private Text textObject;

		/// <summary>
		/// The localized key.
		/// </summary>
		public string localizedKey = "INSERT_KEY_HERE";

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start()
		{
			textObject = GetComponent<Text>();

			LanguageManager languageManager = LanguageManager.Instance;
			// Subscribe first, then apply once so the text is right before any change.
			languageManager.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage(languageManager);
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		private void OnDestroy()
		{
			// Unsubscribes only while a manager exists, so a destroyed text stops receiving
			// changes.
			if (LanguageManager.HasInstance)
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}


		/// <summary>
		/// Raises the change language event.
		/// </summary>
		/// <param name="languageManager">Language manager.</param>
		private void OnChangeLanguage(LanguageManager languageManager)
		{
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
	}
}
