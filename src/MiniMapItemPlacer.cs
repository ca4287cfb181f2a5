/*
 * Adds a bl_MiniMapItem to this object, configures it from inspector settings, and can later
 * remove it.
 */
using UnityEngine;

public class MiniMapItemPlacer : MonoBehaviour
{
	public GameObject miniMapGraphicPrefab;
	public Sprite miniMapIcon;
	public float mapItemSize = 10.0f;
	
	private bl_MiniMapItem mapItem;
	
	
	public void DestroyMiniMapItem()
	{
		if (mapItem != null)
		{
			mapItem.DestroyItem(true);
			Destroy(mapItem);
		}
	}
	
	public void CreateMiniMapItem()
	{
		// Without both a prefab and an icon no map item is created, so mapItem keeps its previous
		// value.
		if (miniMapGraphicPrefab != null && miniMapIcon != null)
		{
			mapItem = gameObject.AddComponent<bl_MiniMapItem>();
			
			mapItem.GraphicPrefab = miniMapGraphicPrefab;
			mapItem.Icon = miniMapIcon;
			
			mapItem.Size = mapItemSize;
			mapItem.InfoItem = string.Empty;
			mapItem.OffScreen = false;
			mapItem.isInteractable = false;
			
			mapItem.BorderOffScreen = 0.01f;
			mapItem.OffScreenSize = 10;
			mapItem.m_Effect = ItemEffect.None;
		}
	}
}
