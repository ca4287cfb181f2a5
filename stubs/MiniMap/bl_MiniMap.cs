// Stand-in for the minimap plugin (bl_MiniMap, bl_MiniMapItem, bl_IconItem, ItemEffect): an
// item puts a copy of its icon prefab under the minimap when it starts or, if none is shown yet,
// when the minimap is shown; DestroyItem removes it. Nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

public enum ItemEffect { None, Pulse, Fade }

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;

    /// <summary>Items that started before the minimap was shown get their icons now.</summary>
    void OnEnable()
    {
        foreach (bl_MiniMapItem item in FindObjectsOfType<bl_MiniMapItem>())
            item.CreateIcon(this);
    }
}

public class bl_MiniMapItem : MonoBehaviour
{
    public GameObject GraphicPrefab;
    public Sprite Icon;
    public float Size = 20;
    public string InfoItem = string.Empty;
    public bool OffScreen = true;
    public bool isInteractable = true;
    public float BorderOffScreen;
    public float OffScreenSize = 10;
    public ItemEffect m_Effect;
    public Vector3 OffSet;
    public Transform m_Target;

    GameObject icon;
    bool waitingForIcon;

    /// <summary>The icon on the minimap, while the item has one.</summary>
    public GameObject IconInstance { get { return icon; } }

    public Transform Target { get { return m_Target != null ? m_Target : transform; } }

    void Start()
    {
        waitingForIcon = true;
        CreateIcon(FindObjectOfType<bl_MiniMap>());
    }

    internal void CreateIcon(bl_MiniMap miniMap)
    {
        if (waitingForIcon && GraphicPrefab != null && miniMap != null)
        {
            waitingForIcon = false;
            icon = Instantiate(GraphicPrefab, miniMap.transform);
            if (icon.GetComponent<Image>())
                icon.GetComponent<Image>().sprite = Icon;
        }
    }

    public void DestroyItem(bool inmediate)
    {
        waitingForIcon = false;
        if (icon != null)
            Destroy(icon);
        icon = null;
    }
}

public class bl_IconItem : MonoBehaviour
{
    public Text InfoText;

    public void DestroyIcon(bool inmediate) { Destroy(gameObject); }
}
