using OHM.UnityToolkit.Ads;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Bank screen: a rewarded video or a consumable purchase grants its rewards. The scene wires each
/// IAPButton's purchase events to OnPurchaseComplete and OnPurchaseFailed.
/// </summary>
public class UIBank : UIMenu
{
    [Space]
    public UIMainMenu mainMenu;

    [Space]
    public VideoAdsController videoAdsController;

    /// <summary>
    /// The rewards are granted only when the video was watched to the end.
    /// </summary>
    public void WatchVideo()
    {
        OnInteraction("WatchVideo");
        videoAdsController.ShowRewardedAd((res) =>
        {
            if (res == VideoAdResult.Success)
            {
                metaGameController.StoredPlayerData.inventory.AddRewards(metaGameController.metaDef.shopVideoAdRewards);
                metaGameController.SavePlayerData();
            }
        });
    }

    public void OnPurchaseComplete(Product product)
    {
        IAPConsumableItem item = metaGameController.metaDef.iapConsumableItems.Find(i => i.id == product.definition.id);
        if (item == null)
        {
            Debug.LogErrorFormat("Unknown purchased product {0}", product.definition.id);
            return;
        }
        metaGameController.StoredPlayerData.inventory.AddRewards(item.rewards);
        metaGameController.SavePlayerData();
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.LogFormat("Purchase of {0} failed: {1}", product.definition.id, reason);
    }

    public override bool OnBack()
    {
        if (base.OnBack())
        {
            mainMenu.Show();
            return true;
        }
        return false;
    }

    public void Back()
    {
        OnBack();
    }
}
