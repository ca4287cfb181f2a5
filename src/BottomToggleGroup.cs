/*
 * A tab bar that pairs child toggles with pages by index. Each toggle change plays a click sound
 * and shows only the pages whose toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomToggleGroup : MonoBehaviour
{
    public GameObject miniFullMap;
    public GameObject[] pages;

    private Toggle[] toggles;

    private void Start()
    {
        toggles = GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggles.Length; i++)
        {
            var toggle = toggles[i];
            toggle.onValueChanged.AddListener(HandleToggleChanged);
        }
        UpdatePages();
    }

    private void HandleToggleChanged(bool isOn)
    {
        if (GameController.SharedController())
            GameController.SharedController().soundManager.PlayButtonClickSound();

        UpdatePages();
    }

    /// <summary>
    /// Pages beyond the number of toggles keep their current state. A page named page_map or map
    /// also shows or hides the mini map and sets GameController's ShowingMap flag to match.
    /// </summary>
    private void UpdatePages()
    {
        for (int i = 0; i < pages.Length; i++)
        {
            if (i >= toggles.Length)
                break;

            pages[i].SetActive(toggles[i].isOn);
            if (pages[i].name.Equals("page_map") || pages[i].name.Equals("map"))
            {
                miniFullMap.gameObject.SetActive(pages[i].activeSelf);
                if (GameController.SharedController())
                    GameController.SharedController().ShowingMap = pages[i].activeSelf;
            }
        }
    }
}
