using UnityEngine;

namespace SWS{
/// <summary>
/// This script is fully optional and was build for a simple prototype game.
/// Input: collision/trigger events and add AI object layers to this script which will then affected by the event
/// Output: call a method (like damage or death) to every SWS component found (layermask is used, ex. for enemies only)
/// </summary>
public class EventCollisionTrigger : MonoBehaviour
{	
	public UnityEngine.Events.UnityEvent myEvent; //drag your own method onto this inspector event (like in the trigger example)
	
	public bool onTrigger = true; //execute this event if trigger is hit?
	public bool onCollision = true; //execute this event if object has hit a collider?
		
	void OnTriggerEnter(Collider other) 
	{	
		// Each enabled event type invokes the same UnityEvent.
		if(!onTrigger)
			return;
		
		myEvent.Invoke();
	}
	
	void OnCollisionEnter (Collision other)
	{
		if(!onCollision)
			return;
		
		myEvent.Invoke();
	}
		
	public void ApplyForce(int power)
	{
		// Hits every collider within 5 units, including this object's own.
		Vector3 explodePos = transform.position;
		float radius = 5.0f;
		
		//find all colliders nearby the object
		Collider[] colliders = Physics.OverlapSphere(explodePos, radius);
		
		foreach(Collider hit in colliders)
		{
			//if our navMove component is on this GameObject, addforce is only interruping its system
			navMove move = hit.GetComponent<navMove>();
			if(move != null )
			{
				//stop the move and disable navmeshagent to emulate enemy death (optional, i hacked it together)
				move.Stop();			
				// Assumes any object with navMove also has a NavMeshAgent; the agent is disabled
				// so physics can move it.
				hit.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
				hit.isTrigger = false;
			}
			
			Rigidbody rb = hit.GetComponent<Rigidbody>();
			if (rb != null)
			{
				// The 100 upward modifier lifts bodies as they are pushed from the centre.
				rb.AddExplosionForce(power, explodePos, radius, 100f);				
			}
		}
	}
}
}
