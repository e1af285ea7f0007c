/*
 * Specializes the toolkit's transaction-unit, list and inventory generics on one item type keyed
 * by a category and a string id. It also defines the serializable player save record built on
 * them.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.Inventory;
using System;
using UnityEngine;

[System.Serializable]
public class PlayerStoredTUType : TUTypeStrId<PlayerStoredTUCategory>
{
    /// <summary>
    /// Predefined types built with no id, one per category; as static fields, all callers share the
    /// same instances.
    /// </summary>
    public static PlayerStoredTUType CURRENCY = new PlayerStoredTUType(PlayerStoredTUCategory.CURRENCY);
    public static PlayerStoredTUType BEST_SCORE_DEFAULT = new PlayerStoredTUType(PlayerStoredTUCategory.BEST_SCORE_DEFAULT);
    public static PlayerStoredTUType NO_AD = new PlayerStoredTUType(PlayerStoredTUCategory.NO_AD);
    public PlayerStoredTUType(PlayerStoredTUCategory category, string id = "") : base(category, id)
    {
    }
}

[Serializable]
public class PlayerStoredTU : TransactionUnit<PlayerStoredTUType>
{
    /// <summary>
    /// Builds the item type from the category and id itself, so callers pass raw parts rather than
    /// a PlayerStoredTUType.
    /// </summary>
    public PlayerStoredTU(PlayerStoredTUCategory cat, string id, int count) : base(new PlayerStoredTUType(cat, id), count)
    {
    }
}

[Serializable]
public class PlayerStoredTUList : TransactionUnitList<PlayerStoredTU>
{
}

[Serializable]
public class PlayerStoredInventory : Inventory<PlayerStoredTUType>
{

}

[Serializable]
public class PlayerStoredData {
    
    /// <summary>
    /// Initialized inline so a new record starts with a non-null inventory.
    /// </summary>
    [SerializeField]
    public PlayerStoredInventory inventory = new PlayerStoredInventory();
    [SerializeField]
    public string currentSkin;
    [SerializeField]
    public string currentBg;
    [SerializeField]
    public string currentBgColor;

    [SerializeField]
    public bool tutoDone;

    [SerializeField]
    public int gameCount;

    /// <summary>
    /// Sound effects and music both default to on for a new record.
    /// </summary>
    [SerializeField]
    public bool sfxEnabled = true;

    [SerializeField]
    public bool musicEnabled = true;

    [SerializeField]
    public SystemLanguage forcedLanguage = SystemLanguage.Unknown;

    [SerializeField]
    public long lastDailyBonusTime;
    [SerializeField]
    public bool tutoSeen;
}
