/*
 * Keeps rigidbodies asleep until something hits them, then hands them to physics, optionally
 * putting them back later. OnEnable puts the bodies to sleep and records the start pose. A
 * collision from the player, or one fast enough, calls Wake, which unfreezes them and, for the
 * player, adds a push. With resetPlacement set, a coroutine later restores the recorded pose once
 * the camera is far enough away.
 */
using UnityEngine;
using System.Collections;

public class WakeOnTouch : MonoBehaviour {
	
	private static float resetUpdateStart = 15.0f;
	private static float resetUpdateInterval = 1.0f;
	private static float resetHeading = -1.0f;
	/// <summary>
	/// Squared so it can be compared with sqrMagnitude without taking a square root; it stands for
	/// 30 units.
	/// </summary>
	private static float resetDistanceSq = 30.0f * 30.0f;
	
	public bool activateChildren = true;
	public float minForce = 5.0f;
	public float playerPushPower = 10f;
	public float playerTorquePower = 10f;
	public bool resetPlacement = false;

	private bool activated = false;
	private Vector3 originalPosition;
	private Quaternion originalRotation;

	void OnEnable()
	{
		activated = false;
		if (activateChildren)
		{
			// GetComponentsInChildren includes this object's own Rigidbody as well as the
			// children's.
			foreach (Rigidbody childRigidBody in this.GetComponentsInChildren<Rigidbody>())
			{
				childRigidBody.Sleep();
			}			
		}
		else
		{
			Rigidbody rigidBody = this.GetComponent<Rigidbody>();
			rigidBody.Sleep();			
		}

		originalPosition = transform.position;
		originalRotation = transform.rotation;
	}
	
	public void Wake(Vector3 from)
	{
		Wake(from, false);
	}
	
	public void Wake(Vector3 from, bool addForce)
	{
		Rigidbody rigidBody = this.GetComponent<Rigidbody>();
		
		if (rigidBody != null)
		{
			//activate the rigidbody
			rigidBody.isKinematic = false;
			
			//start affecting this object by gravity
			rigidBody.useGravity = true;
			
			//add and push the object
			if (addForce)
			{
				// The push points from the contact source toward this object, tilted up by one
				// unit before normalizing, so it lifts as well as shoves.
				rigidBody.AddForce((transform.position - from + Vector3.up).normalized * playerPushPower, ForceMode.Impulse);
				rigidBody.AddTorque(Vector3.left * playerTorquePower, ForceMode.Impulse);
			}
		}
		
		//also activate the children of this object
		if (activateChildren)
		{
			foreach (Rigidbody childRigidBody in this.GetComponentsInChildren<Rigidbody>())
			{
				childRigidBody.isKinematic = false;
				childRigidBody.useGravity = true;
			}
		}

		activated = true;

		if (resetPlacement)
		{
			StartCoroutine(ResetIfAllowed());
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		// Once the object is woken, further collisions are ignored until DoResetPlacement clears
		// activated.
		if (!enabled || activated)
		{
			return;
		}
		
		bool isPlayer = collision.gameObject.CompareTag("Player");
		
		if (isPlayer || collision.relativeVelocity.magnitude >= minForce)
		{
			Wake(collision.transform.position, isPlayer);
		}
	}

	IEnumerator ResetIfAllowed()
	{
		yield return new WaitForSeconds(resetUpdateStart);

		while (Camera.main != null)
		{
			Vector3 delta = (transform.position - Camera.main.transform.position);
			float distanceSq = delta.sqrMagnitude;

			if (distanceSq >= resetDistanceSq)
			{
				DoResetPlacement();
				yield break;
			}
			else if (resetHeading >= -1.0f)
			{
				// With resetHeading at -1, the dot product can only meet it when the object lies
				// straight behind the camera.
				float heading = Vector3.Dot(delta.normalized, Camera.main.transform.forward);

				if (heading <= resetHeading)
				{
					DoResetPlacement();
					yield break;
				}
			}

			yield return new WaitForSeconds(resetUpdateInterval);
		}
	}

	void DoResetPlacement()
	{
		transform.position = originalPosition;
		transform.rotation = originalRotation;

		Rigidbody rigidBody = GetComponent<Rigidbody>();
		rigidBody.isKinematic = true;
		rigidBody.useGravity = false;
		activated = false;
		rigidBody.Sleep();
	}
}
