/*
 * Rebuilds a full-screen map each time it is enabled during a game. Every bl_MiniMapItem with a
 * target gets an icon under iconsParent, placed by projecting its flattened world position through
 * fullScreenMapCamera, and the player icon is placed and rotated the same way and drawn on top.
 * Disabling destroys the icons. Outside a game only the map shows, with iconsParent moved to the
 * origin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class FullScreenMap : MonoBehaviour
{
    public Transform iconsParent;
    public Camera fullScreenMapCamera;
    public RectTransform playerIconRect;
    public bl_IconItem buttonItemPrefab;

    private List<bl_IconItem> iconItems;
    /// <summary>
    /// Remembered in Awake so OnEnable can restore the height after the no-game branch zeroes it.
    /// </summary>
    private float originalYPos;

    void Awake()
    {
        originalYPos = iconsParent.localPosition.y;
    }

    void OnEnable()
    {
        // Disable icon items if no game is running
        if (GameController.SharedController().isGameStarted == false)
        {
            playerIconRect.gameObject.SetActive(false);
            iconsParent.localPosition = Vector2.zero;
            return;
        }

        iconsParent.localPosition = new Vector2(0, originalYPos);
        playerIconRect.gameObject.SetActive(true);

        RemovePlacedItems();
        AddNewItems();
    }

    void OnDisable()
    {
        RemovePlacedItems();
    }

    private void RemovePlacedItems()
    {
        if (iconItems != null)
        {
            // Takes items from the end and calls DestroyIcon on each; before the first AddNewItems
            // the list is null and nothing runs.
            while (iconItems.Count > 0)
            {
                bl_IconItem item = iconItems[iconItems.Count - 1];
                iconItems.Remove(item);
                item.DestroyIcon(true);
            }

            iconItems.Clear();
        }
    }

    private void AddNewItems()
    {
        iconItems = new List<bl_IconItem>();

        RectTransform rect = iconsParent.GetComponent<RectTransform>();

        bl_MiniMapItem[] items = FindObjectsOfType<bl_MiniMapItem>();

        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].Target == null)
                continue;

            Sprite sprite = items[i].Icon;
            float size = items[i].Size;
            Vector3 originalItemPos = items[i].Target.position;
            // Height is dropped, so only the horizontal position decides placement.
            originalItemPos.y = 0;
            Vector3 offSet = items[i].OffSet;

            bl_IconItem buttonItem = Instantiate(buttonItemPrefab);
            buttonItem.GetComponent<Image>().sprite = sprite;
            // Icons are 1.25 times the minimap size, so a size of 20 gives 25 by 25.
            buttonItem.GetComponent<RectTransform>().sizeDelta = (Vector2.one * size) * 1.25f;
            buttonItem.InfoText.text = string.Empty;
            buttonItem.transform.SetParent(iconsParent);
            buttonItem.transform.localScale = Vector3.one;
            buttonItem.transform.localPosition = Vector3.zero;

            Vector2 pos = fullScreenMapCamera.WorldToViewportPoint(originalItemPos + offSet);
            // Maps viewport coordinates, 0 to 1, onto the iconsParent size with its centre at
            // zero: viewport (0.75, 0.25) on an 800 by 600 rect gives (200, -150).
            Vector2 proportionalPosition = new Vector2(pos.x * rect.sizeDelta.x - rect.sizeDelta.x * 0.5f, pos.y * rect.sizeDelta.y - rect.sizeDelta.y * 0.5f);
            buttonItem.GetComponent<RectTransform>().anchoredPosition = proportionalPosition;

            iconItems.Add(buttonItem);

            // Icons whose sprite names contain one of these substrings go last and draw above the
            // rest; all others are inserted at sibling index 2, behind them.
            if (items[i].Icon.name.Contains("map_green") || items[i].Icon.name.Contains("book") || items[i].Icon.name.Contains("nymph") || items[i].Icon.name.Contains("map_orange") ||
                    items[i].Icon.name.Contains("map_black") || items[i].Icon.name.Contains("map_blue") || items[i].Icon.name.Contains("map_green") || items[i].Icon.name.Contains("map_queen") ||
                    items[i].Icon.name.Contains("map_red") || items[i].Icon.name.Contains("map_ant") || items[i].Icon.name.Contains("map_wizard") || items[i].Icon.name.Contains("map_yellow"))
            {
                buttonItem.transform.SetAsLastSibling();
            }
            else
            {
                buttonItem.transform.SetSiblingIndex(2);
            }
        }

        // update current player position (player icon)
        Vector3 originalPlayerPos = GameController.SharedController().player.transform.position;
        Vector3 originalRotation = GameController.SharedController().player.transform.eulerAngles;
        originalPlayerPos.y = 0;
        Vector2 playerPos = fullScreenMapCamera.WorldToViewportPoint(originalPlayerPos);
        Vector2 playerProportionalPosition = new Vector2(playerPos.x * rect.sizeDelta.x - rect.sizeDelta.x * 0.5f, playerPos.y * rect.sizeDelta.y - rect.sizeDelta.y * 0.5f);
        playerIconRect.anchoredPosition = playerProportionalPosition;
        // The icon's z angle is the negated yaw, so a yaw of 90 degrees gives -90.
        playerIconRect.eulerAngles = new Vector3(0.0f, 0.0f, -originalRotation.y);

        // Set last after every icon, so the player marker draws above all of them.
        playerIconRect.SetAsLastSibling();
    }
}
