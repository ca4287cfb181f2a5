/*
 * Shows one chat line as rich text and sizes its layout element to the text once layout has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMessageRow : MonoBehaviour
{
    public Text mainText;

	// Use this for initialization
	void OnEnable ()
    {
        // Invoke finds AdjustSize by name, so renaming it breaks this; the 0.1 s delay lets Init,
        // parenting and layout finish first.
        Invoke("AdjustSize", 0.1f);
	}

    public void Init(string senderName, string message)
    {
        // Transparent until AdjustSize restores alpha 1.
        mainText.color = new Color(mainText.color.r, mainText.color.g, mainText.color.b, 0);
        mainText.text = " " + senderName + ": <color=#c0c0c0ff>" + message + "</color>";
    }

    private void AdjustSize()
    {
        float height = mainText.GetComponent<RectTransform>().rect.height;
        
        // resize the ParentGameObject to fit the text
        gameObject.GetComponent<LayoutElement>().preferredHeight = height;
        gameObject.GetComponent<LayoutElement>().preferredWidth = transform.parent.parent.GetComponent<RectTransform>().rect.width;

        mainText.color = new Color(mainText.color.r, mainText.color.g, mainText.color.b, 1);
    }
}
