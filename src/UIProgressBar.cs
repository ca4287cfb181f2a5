using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar filled from 0 to 1, drawn by its image's fill.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    public Image fillImage;

    [SerializeField]
    float fill = 1;

    public float fillAmount
    {
        get { return fill; }
        set
        {
            fill = Mathf.Clamp01(value);
            if (fillImage)
            {
                fillImage.fillAmount = fill;
            }
        }
    }
}
