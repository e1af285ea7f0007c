/*
 * Defines the game's transaction units, a serializable list of them and an inventory keyed by unit
 * type. Also defines the per-game state component holding that inventory, the game-over and
 * continue flags, and the turn number.
 */
using System;
using System.Collections.Generic;
using OHM.UnityToolkit.Inventory;
using UnityEngine;

[Serializable]
public class CoreGameTU : TransactionUnit<CoreGameTUType>
{
    public CoreGameTU(CoreGameTUType type, int count) : base(type, count)
    {
    }

    public CoreGameTU(CoreGameTU other) : base(other.type, other.count)
    {
	}
}
[Serializable]
public class CoreGameTUList : TransactionUnitList<CoreGameTU>
{

}

[Serializable]
public class CoreGameInventory : Inventory<CoreGameTUType>
{
    /// <summary>
    /// Builds a new list with one unit for each entry the inventory enumerates; an empty inventory
    /// gives an empty list.
    /// </summary>
    public CoreGameTUList ToList()
    {
        CoreGameTUList list = new CoreGameTUList();
        foreach (KeyValuePair<CoreGameTUType, int> pair in this)
        {
            CoreGameTU tu = new CoreGameTU(pair.Key, pair.Value);
            list.content.Add(tu);
        }
        return list;
    }
}

public class CoreGameState : MonoBehaviour
{
    public CoreGameInventory inventory = new CoreGameInventory();

    public bool gameOver;
    public bool continueUsed;
    public int turn;
}
