/*
 * Keeps the menu-side coin counter and best-score text in step with stored player data, refreshing
 * once in Start and again on every update event.
 */
using OHM.UnityToolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIHud : MonoBehaviour
{
    [SerializeField]
    private MetaGameController metaGameController;
    [SerializeField]
    private UIIncrementableCounter coinsValue;
    [SerializeField]
    private TextMeshProUGUI bestScoreText;

    public void Start()
    {
        metaGameController.onStoredPlayerDataUpdated.AddListener(UpdateData);
        UpdateData();
    }

    private void UpdateData()
    {
        UpdateCoins();
        UpdateBest();
    }

    private void UpdateCoins()
    {
        coinsValue.SetTargetValue(metaGameController.StoredPlayerData.inventory.GetCount(PlayerStoredTUType.CURRENCY));
    }

    private void UpdateBest()
    {
        bestScoreText.text = metaGameController.StoredPlayerData.inventory.GetCount(PlayerStoredTUType.BEST_SCORE_DEFAULT).ToString();
    }

}
