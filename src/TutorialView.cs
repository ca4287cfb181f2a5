/*
 * A tutorial popup. Init fills in the message and button text, wires the button to run
 * onButtonAction and then destroy the popup, and sets the rect offsets to extend 5 units past the
 * anchors on every side.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialView : MonoBehaviour
{
    public System.Action onButtonAction;
    public Text tutorialText, buttonText;
    public Button button;

    public void Init(string tutorialMessage, string btnMessage)
    {
        tutorialText.text = tutorialMessage;
        buttonText.text = btnMessage;

        // onButtonAction is read at click time, so a handler assigned after Init still runs.
        button.onClick.AddListener(() =>
        {
            if(onButtonAction != null)
            {
                onButtonAction();
            }

            Destroy(gameObject);
        });

        GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        GetComponent<RectTransform>().offsetMax = Vector2.one * 5;
        GetComponent<RectTransform>().offsetMin = Vector2.one * -5;
        transform.localScale = Vector3.one;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -326);
    }
}
