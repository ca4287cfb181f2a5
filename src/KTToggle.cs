using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An option of the character editor: its picture, a lock mark while it is not owned, and the
/// callback raised with its index when it is chosen.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class KTToggle : MonoBehaviour
{
    public Image icon;
    public GameObject lockMark;

    public event Action<int, bool> onClickCallback;

    int index;
    bool isUnlocked;

    void Awake()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(OnValueChanged);
    }

    public void Init(Sprite sprite, int index, bool isOn, bool isUnlocked)
    {
        this.index = index;
        this.isUnlocked = isUnlocked;
        gameObject.SetActive(true);
        icon.sprite = sprite;
        lockMark.SetActive(!isUnlocked);
        GetComponent<Toggle>().isOn = isOn;
    }

    void OnValueChanged(bool isOn)
    {
        if (isOn && onClickCallback != null)
        {
            onClickCallback(index, isUnlocked);
        }
    }
}
