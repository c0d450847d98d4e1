/*
 * Serializable callback that, only in play mode, sends MethodName with the sender to Target's
 * GameObject, ignoring a missing receiver.
 */
using System;
using UnityEngine;

namespace I2.Loc
{
	[Serializable]
	public class EventCallback
	{
		public MonoBehaviour	Target;
		public string			MethodName = string.Empty;

		public void Execute( UnityEngine.Object Sender = null )
		{
			if (HasCallback() && Application.isPlaying)
				Target.gameObject.SendMessage(MethodName, Sender, SendMessageOptions.DontRequireReceiver);
		}

		public bool HasCallback()
		{
			return (Target != null) && !string.IsNullOrEmpty(MethodName);
		}
	}
}
