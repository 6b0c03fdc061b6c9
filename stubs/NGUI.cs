// Stand-in for NGUI's tweens, not a rebuild of NGUI: a tween moves one value from `from` to `to`
// over its duration on game time, after its delay, and calls the handler that the scene set on it
// when it ends.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public float delay;

	/// <summary>
	/// Called when the tween reaches either end.
	/// </summary>
	public Action onFinished;

	float mFactor;
	int mDirection = 1;
	bool mPlaying;
	double mStartTime;

	public void PlayForward() { Play(1); }

	public void PlayReverse() { Play(-1); }

	void Play(int direction)
	{
		mDirection = direction;
		mPlaying = true;
		mStartTime = Engine.time + delay;
	}

	/// <summary>
	/// Rewinds to `from`.
	/// </summary>
	public void ResetToBeginning()
	{
		mFactor = 0f;
		Sample(0f);
	}

	void Update()
	{
		if (!mPlaying || Engine.time < mStartTime) return;
		mFactor = Math.Clamp(mFactor + mDirection * Engine.frameTime / duration, 0f, 1f);
		Sample(mFactor);
		if (mFactor == (mDirection > 0 ? 1f : 0f))
		{
			mPlaying = false;
			if (onFinished != null) onFinished();
		}
	}

	/// <summary>
	/// Sets the value at that point of the way, from 0 (`from`) to 1 (`to`).
	/// </summary>
	protected abstract void Sample(float factor);
}

/// <summary>
/// Moves the transform.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from, to;

	protected override void Sample(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

/// <summary>
/// Fades the object: its alpha is value.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	public float value = 1f;

	protected override void Sample(float factor)
	{
		value = from + (to - from) * factor;
	}
}
