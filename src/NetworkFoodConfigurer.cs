/*
 * Prepares the food items under foodItemsParent. ConfigureFoodItems adds NetworkFood to each child
 * with a PhotonView, and RemovePhotonViewsFromFood strips those views.
 */
using System;

using UnityEngine;

public class NetworkFoodConfigurer : Photon.MonoBehaviour
{
	public Transform foodItemsParent;

	public void ConfigureFoodItems()
	{
		for (int i = 0; i < this.foodItemsParent.childCount; i++)
		{
			Transform child = this.foodItemsParent.GetChild(i);
			// Children without a PhotonView stay local and get no NetworkFood.
			if (child.GetComponent<PhotonView>())
			{
				child.gameObject.AddComponent(typeof(NetworkFood));
			}
		}
	}

	public void RemovePhotonViewsFromFood()
	{
		for (int i = 0; i < this.foodItemsParent.childCount; i++)
		{
			Transform child = this.foodItemsParent.GetChild(i);
			if (child.GetComponent<PhotonView>())
			{
				Destroy(child.GetComponent<PhotonView>());
			}
		}
	}
}
