using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the texts of the current language, read from its key=value file in Resources, and tells
/// every UILocalize under the LocalizationRoot when the language changes.
/// </summary>
public class Localization : MonoBehaviour
{
	public static Localization instance;

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	/// <summary>
	/// Starts in the language Menu saved under "Language", English until one is saved.
	/// </summary>
	void Awake()
	{
		instance = this;
		string saved = PlayerPrefs.GetString("Language");
		currentLanguage = string.IsNullOrEmpty(saved) ? "English" : saved;
	}

	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			TextAsset asset = Resources.Load(value) as TextAsset;
			mDictionary = new ByteReader(asset).ReadDictionary();
			mLanguage = value;
			LocalizationRoot.Broadcast("OnLocalize", this);
		}
	}

	/// <summary>
	/// The text of the key in the current language, or the key itself where it has none.
	/// </summary>
	public string Get(string key)
	{
		string val;
		return mDictionary.TryGetValue(key, out val) ? val : key;
	}
}
