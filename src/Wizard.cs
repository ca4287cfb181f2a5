/*
 * Plays a one-time greeting when the player touches the wizard, then destroys the whole object the
 * next time its child renderer goes off screen.
 */
using UnityEngine;

public class Wizard : MonoBehaviour {
	
	private bool hasMet = false;
	private Animator myAnimator;
	
	#region MonoBehaviour
	
	void Start()
	{
		// The listener sits on the first child Renderer's object, because OnBecameInvisible is
		// only sent to scripts on the same object as a Renderer.
		WizardRenderer myRenderer = GetComponentInChildren<Renderer>().gameObject.AddComponent<WizardRenderer>();
		myRenderer.onBecameInvisibleAction += OnRendererBecomeInvisible;
		
		myAnimator = GetComponentInChildren<Animator>();
	}
	
	void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.CompareTag("Player"))
		{			
			Meet();
		}
	}
	
	#endregion
	
	#region private methods
	
	private void OnRendererBecomeInvisible(WizardRenderer myRenderer)
	{
		if (hasMet)
		{
			// Unsubscribing first detaches the handler before the object is destroyed.
			myRenderer.onBecameInvisibleAction -= OnRendererBecomeInvisible;
			DestroySelf();
		}
	}


	private void Meet()
	{
		if(!hasMet){
			hasMet = true;
			
			if (GameController.SharedController()){
				GameController.SharedController().soundManager.PlayWizardSound();
			}
			
			myAnimator.SetTrigger("BlowPetals");
			
			if (GetComponent<ParticleSystem>())
			{
				Destroy(GetComponent<ParticleSystem>());	
			}
		}
	}

	private void DestroySelf()
	{
		Destroy(gameObject);
	}
	
	#endregion
}
