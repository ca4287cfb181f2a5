/*
 * At start, turns an interactable button into a disabled "Coming Soon" placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingButton : MonoBehaviour {

    #region member variables

    public Text mainText;
    public Image[] dimImages;

    #endregion

    // Use this for initialization
    void Start()
    {
        Button btn = GetComponent<Button>();

        if (btn.interactable)
        {
            mainText.text = "Coming\nSoon";
            mainText.resizeTextForBestFit = false;
            mainText.fontSize = 18;

            btn.interactable = false;
            // Alpha is set to 0.5 outright rather than halved, both for the label here and for
            // each image in dimImages below.
            mainText.color = new Color(mainText.color.r, mainText.color.g, mainText.color.b, 0.5f);

            for (int i = 0; i < dimImages.Length; i++)
            {
                Image img = dimImages[i];

                img.color = new Color(img.color.r, img.color.g, img.color.b, 0.5f);
            }
        }
    }
}
