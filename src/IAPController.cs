using System;
using Services;

/// <summary>
/// The game's door to the app store: prices, and purchases whose answer comes back through
/// OnPurchaseComplete(success, productId, error).
/// </summary>
public class IAPController
{
    static IAPController sharedInstance;

    public event Action<bool, string, string> OnPurchaseComplete;
    public event Action OnPricesFetched;

    public static IAPController SharedController()
    {
        if (sharedInstance == null)
        {
            sharedInstance = new IAPController();
        }
        return sharedInstance;
    }

    /// <summary>
    /// The store's prices are read as they are; the buttons are told to show them.
    /// </summary>
    public void Init()
    {
        if (OnPricesFetched != null)
        {
            OnPricesFetched();
        }
    }

    public string GetPriceString(string productId)
    {
        return Store.GetPrice(productId);
    }

    public void PurchaseProduct(string productId)
    {
        Store.Purchase(productId, (success, id, error) =>
        {
            if (OnPurchaseComplete != null)
            {
                OnPurchaseComplete(success, id, error);
            }
        });
    }
}
