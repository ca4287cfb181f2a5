/*
 * Forwards Unity's OnBecameInvisible message to a subscriber, passing itself so the subscriber can
 * unsubscribe.
 */
using System;
using UnityEngine;

public class WizardRenderer : MonoBehaviour
{
	#region delegates
	
	public Action<WizardRenderer> onBecameInvisibleAction;
	
	#endregion
	
	#region unity methods
	void OnBecameInvisible()
	{
		if (onBecameInvisibleAction != null)
		{
			onBecameInvisibleAction(this);
		}
	}
	#endregion
}
