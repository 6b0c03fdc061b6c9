/*
 * Keeps a static reference to its own transform, so any code can send a named message to that
 * object and all its children without needing a receiver.
 */
using UnityEngine;

public class LocalizationRoot : MonoBehaviour
{
	public static Transform _transform;
	
	void Awake()
	{
		_transform = transform;
	}
	
	public static void Broadcast(string funcName)
	{
		_transform.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Call a function named funcName in every relevant game object
	/// </summary>
	
	public static void Broadcast (string funcName, object param)
	{
		// A null param is refused with an error, and nothing is sent before Awake has set the
		// root.
		if (param == null)
		{
			Debug.LogError("SendMessage is bugged when you try to pass 'null' in the parameter field. It behaves as if no parameter was specified.");
		}
		else if (_transform != null)
		{
			_transform.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
		}
	}
}
