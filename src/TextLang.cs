/*
 * Looks up localized strings through the LanguageManager, with an extra layer of per-group files
 * under Resources. The three-argument get loads a file named group-languageCode once and splits
 * each line on the separator into a key and a value. Keys missing from that file fall back to the
 * LanguageManager.
 */
using System.Collections.Generic;
using Extensions;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

[System.Serializable]
public class TextLang {
	public static Dictionary<string, Dictionary<string, string>> translations = new Dictionary<string, Dictionary<string, string>>();
	public string keyName;

	public static string get(string keyName){
		return LanguageManager.Instance.GetTextValue(keyName);
	}

	public static string get(string group, char separator, string keyName){
		var lang = LanguageManager.Instance.CurrentlyLoadedCulture.languageCode;
		// Cached per group and culture. A duplicate key in the file throws from Add.
		group = group+"-"+lang;
		if(!translations.ContainsKey(group)){
			translations[group] = new Dictionary<string, string>();
			var file = Resources.Load<TextAsset>(group);
			string[] lines = file.text.Split('\n');
			foreach(var l in lines){
				string[] split = l.Split(separator);
				// Only lines with exactly one separator are kept.
				if(split.Length == 2){
					translations[group].Add(split[0], split[1]);
				}
			}
		}
		if(translations[group].ContainsKey(keyName))
			return translations[group][keyName];
		return LanguageManager.Instance.GetTextValue(keyName);
	}

	public string get(){
		return LanguageManager.Instance.GetTextValue(keyName);
	}
}
