using UnityEngine;

/// <summary>
/// Tweens the alpha of the tk2dTextMesh on the same object.
/// </summary>
public class TweenAlphaText : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float factor)
	{
		tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
		Color color = textMesh.color;
		color.a = from + (to - from) * factor;
		textMesh.color = color;
	}
}
