using UnityEngine;
using UnityEngine.UI;

public class GetPointsUI : BaseUIPanel
{
    public MenuUI menuUI;
    public Text adventurePointsText;
    public Text freeVideoBonusPointsText;
    public Text inAppButton1Text;
    public Text inAppButton2Text;
    public Text inAppButton3Text;

    public InAppButton[] buttons;

    void OnEnable()
    {
        UpdateUI();
    }

    void RewardedVideoComplete()
    {
        Controller.UpdateCurrency(Controller.GetRewardVideoValue());

        menuUI.ShowPopup("Video Complete.\nYou earned " + Controller.GetRewardVideoValue() + ".", menuUI.HidePopup, true);

        Controller.UpdateRewardVideoValue();
        UpdateUI();
        AdManager.UnRegisterRewardVideoCompletion();
    }

    public void UpdateUI()
    {
        adventurePointsText.text = (Controller.GetCurrency()).ToString("n0");
        freeVideoBonusPointsText.text = "Get " + Controller.GetRewardVideoValue() + " Free Points";

#if UNITY_IOS || UNITY_ANDROID
        {
            string[] productIds = new string[]{ "PACK_1",
                "PACK_2", "PACK_3", "VALUE_PACK"};

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].SetInAppId(productIds[i]);
            }

            inAppButton1Text.text = 80000.ToString("n0");
            inAppButton2Text.text = 200000.ToString("n0");
            inAppButton3Text.text = 500000.ToString("n0");
        }
#endif
    }

    public void OnPurchaseInApp1()
    {
        menuUI.ShowPopup("Please Wait...", null, false);
        IAPController.SharedController().PurchaseProduct("PACK_1");
        PlayButtonClickSound();
    }

    public void OnPurchaseInApp2()
    {
        menuUI.ShowPopup("Please Wait...", null, false);
        IAPController.SharedController().PurchaseProduct("PACK_2");
        PlayButtonClickSound();
    }

    public void OnPurchaseInApp3()
    {
        menuUI.ShowPopup("Please Wait...", null, false);
        IAPController.SharedController().PurchaseProduct("PACK_3");
        PlayButtonClickSound();
    }

    public void OnPurchaseInAppSpecial()
    {
        menuUI.ShowPopup("Please Wait...", null, false);
        IAPController.SharedController().PurchaseProduct("VALUE_PACK");
        PlayButtonClickSound();
    }

    public void OnShowRewardedVideoPressed()
    {
        PlayButtonClickSound();

        menuUI.twoButtonPopup.Init("Watch a Video to earn Free points?", () =>
        {
            bool showAd = AdManager.ShowRewardedVideo();
            if (showAd)
            {
                AdManager.RegisterRewardVideoCompletion(RewardedVideoComplete);

                if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) //On mobile the ad callback comes later
                {
                    RewardedVideoComplete();
                }
            }
            else
            {
                menuUI.ShowPopup("No Video Available\nTry Again Later.", menuUI.HidePopup, true);
            }
        }, () =>
        {
        });
    }
}
