/*
 * Greys out a button by tinting its images and label with one disabled colour and blocking clicks,
 * and restores the colours recorded by Init when it is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnableDisableButton : MonoBehaviour
{
    public Image[] images;
    public Text text;
    public Button button;

    public Color disabledColor;

    Color[] normalColors;
    Color normalTextColor;

    void Start ()
    {
    }

    /// <summary>
    /// Must run before Enable(true), and while the button shows its normal colours; if it runs
    /// while disabled, it records disabledColor as the normal colour.
    /// </summary>
    public void Init()
    {
        normalTextColor = text.color;

        normalColors = new Color[images.Length];

        for (int i = 0; i < images.Length; i++)
        {
            normalColors[i] = images[i].color;
        }
    }
	
	public void Enable(bool enable)
    {
        if (enable)
        {
            for (int i = 0; i < images.Length; i++)
            {
                // normalColors is indexed in step with images, so the images array must keep the
                // length it had at Init.
                images[i].color = normalColors[i];
            }

            text.color = normalTextColor;
        }
        else
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = disabledColor;
            }

            text.color = disabledColor;
        }

        button.interactable = enable;
    }
}
