/*
 * Shows the store price for one product id and refreshes it whenever the IAPController reports
 * fetched prices, but only while the button is enabled. SetInAppId stores the id once and queries
 * the price immediately.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class InAppButton : MonoBehaviour
{
    public Text priceText;

    private string inAppId;

    void OnEnable()
    {
        IAPController.SharedController().OnPricesFetched += OnPricesFetched;
    }

    void OnDisable()
    {
        IAPController.SharedController().OnPricesFetched -= OnPricesFetched;
    }

    void OnPricesFetched()
    {
        // If the price is empty or not yet known, the existing text (such as "...") stays in
        // place.
        if (!string.IsNullOrEmpty(inAppId))
        {
            string priceString = IAPController.SharedController().GetPriceString(inAppId);

            if (!string.IsNullOrEmpty(priceString))
            {
                priceText.text = IAPController.SharedController().GetPriceString(inAppId);
            }

        }
    }

    public void SetInAppId(string inAppId)
    {
        // Only the first id is kept, and later calls just re-query that id's price.
        if (string.IsNullOrEmpty(this.inAppId))
        {
            this.inAppId = inAppId;
            priceText.text = "...";
        }

        OnPricesFetched();
    }
}
