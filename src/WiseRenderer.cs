using UnityEngine;

/// <summary>
/// Holds a reference back to the WiseObject it draws.
/// </summary>
public class WiseRenderer : MonoBehaviour {
	
	public WiseObject parentObject;
	
	// Use this for initialization
	void Start () {
	}
}
