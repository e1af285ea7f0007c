/*
 * Editor-created asset listing backgrounds, each with its sprite, shop image and cost, plus
 * background colors, all keyed by a string id.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_bg_ref", menuName = "PoolZ/New Bagrounds Ref")]
public class BackgroundsRef : ScriptableObject
{    
    public List<BackgroundDef> backgrounds;

    public List<BackgroundColorDef> colors;
}

[System.Serializable]
public class BackgroundDef {
    public string id;
    public Sprite sprite;
    public Sprite shopImage;
    public PlayerStoredTU cost;
}

[System.Serializable]
public class BackgroundColorDef {
    public string id;
    public Color color;
}
