/*
 * Forwards Unity's OnBecameInvisible for the renderer on its GameObject to OnGotInvisible.
 */
using UnityEngine;
using System;

public class ParentRenderer : MonoBehaviour {

	public Action OnGotInvisible;
		
	void OnBecameInvisible(){
		if (OnGotInvisible != null) {
			OnGotInvisible ();
		}
	}
}
