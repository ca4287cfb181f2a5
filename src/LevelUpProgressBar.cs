/*
 * Holds level-number and percentage text fields beside a required UIProgressBar.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIProgressBar))]
public class LevelUpProgressBar : MonoBehaviour
{
    public Text levelNumberText;
    public Text percantageText;
}
