using UnityEngine;

/// <summary>
/// Tweens the scale of the tk2dSprite on the same object.
/// </summary>
public class TweenScale2dtk : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void Sample(float factor)
	{
		GetComponent<tk2dSprite>().scale = Vector3.Lerp(from, to, factor);
	}
}
