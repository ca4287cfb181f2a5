/*
 * Keeps the Facebook SDK across scene loads and logs an app activation on wake and on every
 * resume, initializing the SDK first when needed.
 */
using UnityEngine;
using Facebook.Unity;

public class FBTracker : MonoBehaviour {

	void Awake() {
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			FB.Init( ()=>{FB.ActivateApp();} );
		}
		DontDestroyOnLoad (gameObject);
	}

	void OnApplicationPause (bool pauseStatus) {
		if (!pauseStatus) {
			//app resume
			if (FB.IsInitialized) {
				FB.ActivateApp();
			} else {
				//Handle FB.Init
				FB.Init( ()=>{FB.ActivateApp();} );
			}
		}
	}
}
