/*
 * Shows a minimap marker until the player triggers a tip. It then hides the marker, shows one of
 * its messages, deactivates itself after disappearTimeInSeconds, and comes back with a new marker
 * after reappearTimeInSeconds through Reset.
 */
using UnityEngine;

public class WiseObject : MonoBehaviour
{
	public string[] messages;
	public GameObject graphicPrefab;
	public Sprite icon;
	public float disappearTimeInSeconds = 5.0f;
	public float reappearTimeInSeconds = 120.0f;

	private bool hasPresentedTip;
	private bl_MiniMapItem mapItem;
	
	// Use this for initialization
	void Start ()
	{	
		CreateMiniMapItem();
	}
	
	void HideMiniMapItem()
	{
		if (mapItem)
		{
			mapItem.DestroyItem(true);
			Destroy(mapItem);
		}
	}
	
	void CreateMiniMapItem()
	{
		mapItem = gameObject.AddComponent<bl_MiniMapItem>();
		
		mapItem.GraphicPrefab = graphicPrefab;
		mapItem.Icon = icon;
		
		mapItem.Size = 15;
		mapItem.OffScreen = false;
		mapItem.isInteractable = false;
		
		mapItem.BorderOffScreen = 0.01f;
		mapItem.OffScreenSize = 10;
		mapItem.m_Effect = ItemEffect.None;
	}

	void Reset()
	{
		hasPresentedTip = false;
		gameObject.SetActive(true);
		CreateMiniMapItem();
	}
	
	public void PresentTip()
	{
		if (!hasPresentedTip)
		{
			// Setting the flag first makes later calls do nothing until Reset clears it.
			hasPresentedTip = true;
			
			HideMiniMapItem();
	
			// The tip shows for a fixed 5 seconds, independent of disappearTimeInSeconds.
			GameController.SharedController().ShowTipText(messages[Controller.GetWiseIndex(messages.Length)], 5.0f);
			Invoke("GotInvisible", disappearTimeInSeconds);	
			
			Invoke("Reset", reappearTimeInSeconds);
		}
	}
	
	public void GotInvisible()
	{
		if (hasPresentedTip)
		{
			HideMiniMapItem();
			gameObject.SetActive(false);
		}
	}
}
