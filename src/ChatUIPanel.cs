/*
 * Displays chat history and composes outgoing messages. While registered with ChatController, each
 * received batch becomes ChatMessageRow children of contentRect; if the panel is hidden and a chat
 * button exists, the button shakes and an unread counter appears afterwards. Opening the panel
 * clears the input and the counter. Text goes through ChatController.FilterMessage when editing
 * ends and again before sending.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChatUIPanel : MonoBehaviour
{
    public ChatMessageRow rowPrefab;
    public Button sendButton;
    public InputField inputField;
    public Text counterText;
    public GameObject counterParentObj;
    public RectTransform contentRect;

    private int newMessageCounter;

    // Use this for initialization
    void Start()
    {

    }

    private string FilterText(string text)
    {
        return ChatController.SharedController().FilterMessage(text);
    }

    private void CheckForValidValue(string val, bool filterText)
    {
        if (filterText)
        {
            inputField.text = FilterText(val);
        }
        // Judged on the raw value: any non-blank text enables sending, and filtering cannot empty
        // it since words become '****'.
        sendButton.interactable = !string.IsNullOrEmpty(val.Trim());
    }

    private void ResetSendMessage()
    {
        inputField.text = string.Empty;
        sendButton.interactable = false;
    }

    private void ResetMessageCounter()
    {
        // reset
        newMessageCounter = 0;
        counterParentObj.SetActive(false);
    }

    void OnReceivedMessages(ChatMessageGroup[] groups)
    {
        for (int i = 0; i < groups.Length; i++)
        {
            ChatMessageGroup group = groups[i];
            ChatMessageRow row = Instantiate(rowPrefab);
            row.Init(group.sender, group.message);

            // set row as child of content panel
            row.transform.SetParent(contentRect);
            // SetParent keeps world scale and position by default, so scale is reset to one and z
            // to zero to sit flat in the content panel.
            row.transform.localScale = Vector3.one;
            row.transform.localPosition = new Vector3(row.transform.localPosition.x, row.transform.localPosition.y, 0);
        }

        counterParentObj.SetActive(false);

        // The count grows only once the shake finishes and accumulates until Show(true) resets it:
        // batches of 3 and 2 arriving while hidden display 5.
        if (GameController.SharedController().uiController.chatButton && !gameObject.activeSelf)
        {
            GameController.SharedController().uiController.chatButton.GetComponent<RectTransform>().DOShakeScale(0.5f).OnComplete(() =>
            {
                // add received message count with the new ones
                newMessageCounter += groups.Length;

                counterText.text = newMessageCounter.ToString();
                counterParentObj.SetActive(true);
            });
        }
    }

    public void RegisterForMessages()
    {
        ChatController.SharedController().OnReceivedMessages += OnReceivedMessages;
    }

    public void UnRegisterForMessages()
    {
        ChatController.SharedController().OnReceivedMessages -= OnReceivedMessages;
    }

    #region Event Handlers

    public void CloseButtonPressed()
    {
        Show(false);
    }

    #endregion

    #region Public Methods

    public void Show(bool show)
    {
        gameObject.SetActive(show);

        if (show)
        {
            ResetSendMessage();
            ResetMessageCounter();
        }
    }

    public void SendButtonPressed()
    {
        string userName = Controller.GetUserName();

        // Filtering writes back into the field, so the censored text is what gets sent.
        inputField.text = FilterText(inputField.text);

        ChatController.SharedController().SendChatMessage(userName, inputField.text);

        ResetSendMessage();
    }

    public void OnInputFieldEditingEnd(string val)
    {
        CheckForValidValue(val, true);
    }

    public void OnInputFieldValueChanged(string val)
    {
        CheckForValidValue(val, false);
    }

    #endregion
}
