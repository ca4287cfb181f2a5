/*
 * Destroys a networked food item across the room: DestroySelf asks for ownership, waits the shared
 * transfer delay, then calls PhotonNetwork.Destroy.
 */
using UnityEngine;

public class NetworkFood : Photon.MonoBehaviour
{
	private void DestroyAfterDelay()
	{
		PhotonNetwork.Destroy(base.gameObject);
	}

	public void RequestOwnership()
	{
		if (base.photonView.ownerId != PhotonNetwork.player.ID)
		{
			base.photonView.RequestOwnership();
		}
	}

	public void DestroySelf()
	{
		this.RequestOwnership();
		base.Invoke("DestroyAfterDelay", PhotonMatchMaker.ownershipTransferCallDelay);
	}
}
