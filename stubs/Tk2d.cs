// Stand-in for 2D Toolkit (tk2d), not a rebuild of it: sprites and text meshes keep what they would
// show, and buttons and toggles raise their events when the player presses them (Press).
using System;
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Vector3 scale = new Vector3(1f, 1f, 1f);

	/// <summary>
	/// The name of the sprite shown.
	/// </summary>
	public string spriteName { get; private set; }

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = new Color { r = 1f, g = 1f, b = 1f, a = 1f };
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;

	/// <summary>
	/// The player presses the item.
	/// </summary>
	public void Press()
	{
		if (OnClick != null) OnClick();
	}
}

public class tk2dUIToggleButton : MonoBehaviour
{
	bool isOn;

	/// <summary>
	/// Raised whenever IsOn changes, by a press or by code.
	/// </summary>
	public event Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value) return;
			isOn = value;
			if (OnToggle != null) OnToggle(this);
		}
	}

	/// <summary>
	/// The player presses the toggle, which flips it.
	/// </summary>
	public void Press()
	{
		IsOn = !IsOn;
	}
}
