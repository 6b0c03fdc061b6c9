using UnityEngine;

/// <summary>
/// Very simple localization component. Automatically localizes the text mesh or sprite on the same game object.
/// </summary>

public class UILocalize : MonoBehaviour
{
	/// <summary>
	/// Localization key.
	/// </summary>

	public string key;

	string mLanguage;
	bool mStarted = false;

	
	/// <summary>
	/// The argument is unused; Localize reads Localization.instance again.
	/// </summary>
	void OnLocalize (Localization loc) { Localize(); }
	
	void OnEnable()
	{
		// Skipped before Start, because Start does the first pass.
		if (mStarted && Localization.instance != null)
		{
			Localize();
		}
	}
	
	void Start()
	{
		mStarted = true;
		if (Localization.instance != null) Localize();
	}

	/// <summary>
	/// Localize the widget on the current game object.
	/// </summary>

	public void Localize ()
	{
		Localization loc = Localization.instance;
		Transform t = transform;

		// If we still don't have a key, use the widget's label text
			tk2dTextMesh txLabel = t.GetComponent<tk2dTextMesh>();
			tk2dSprite txSprite = t.GetComponent<tk2dSprite>();
		// Only before the first Localize, with no key set, does the label's current text become
		// the key.
		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && txLabel != null) key = txLabel.text;

		// If we have a key, use it to set the widget's value
		string val = string.IsNullOrEmpty(key) ? "" : loc.Get(key);

		// A text mesh takes precedence. Otherwise val is used as a sprite name.
		if (txLabel != null)
		{
			txLabel.text = val;
		}
		else if (txSprite != null)
		{
			txSprite.SetSprite(val);
		}

		mLanguage = loc.currentLanguage;
	}
}
