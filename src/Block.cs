/*
 * Holds a transform, its position tween and flag fields; Clear puts every field back to the
 * constructor's defaults of null, false and zero.
 */
using UnityEngine;

public class Block : ScriptableObject 
{
	public Transform _transform;
	public TweenPosition _tweenPosition;
	public bool tweenPositionUpdate;

	public bool dirty;
	public bool destroy;
	public int colorize;
	
	public Block()
	{
		_transform = null;
		_tweenPosition = null;
		tweenPositionUpdate = false;
		dirty = false;
		destroy = false;
		colorize = 0;
	}
	
	public void Clear()
	{
		_transform = null;
		_tweenPosition = null;
		tweenPositionUpdate = false;
		dirty = false;
		destroy = false;
		colorize = 0;
	}
}
