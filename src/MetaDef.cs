/*
 * Editor-created asset holding meta-game settings: starting inventory, consumable purchase items,
 * default skin and background ids, shop video ad rewards, gacha and background costs, and the
 * daily bonus delay.
 */
using OHM.UnityToolkit.Inventory;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_meta_def", menuName = "PoolZ/New Meta Def")]
public class MetaDef : ScriptableObject
{
    [SerializeField]
    public PlayerStoredTUList initialInventory;

    [SerializeField]
    public List<IAPConsumableItem> iapConsumableItems;

    [SerializeField]
    public string defaultSkin;

    [SerializeField]
    public string defaultBg;

    [SerializeField]
    public PlayerStoredTUList shopVideoAdRewards;

    [SerializeField]
    public PlayerStoredTU gachaCost;

    [SerializeField]
    public int dailyBonusDelaySeconds = 1;

    [SerializeField]
    public PlayerStoredTU bgCost;
}

[System.Serializable]
public class IAPConsumableItem {
    public string id;
    public PlayerStoredTUList rewards;
    public Sprite background;
}
