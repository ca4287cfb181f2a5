using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's notices: the message, help, instructions and ad texts.
/// </summary>
public class UIMessagesPanel : MonoBehaviour
{
    public Text messageText;
    public Text helpText;
    public Text instructionsText;
    public Text adText;

    /// <summary>
    /// A new game starts with every notice hidden.
    /// </summary>
    public void Init()
    {
        messageText.gameObject.SetActive(false);
        helpText.gameObject.SetActive(false);
        instructionsText.gameObject.SetActive(false);
        adText.gameObject.SetActive(false);
    }
}
