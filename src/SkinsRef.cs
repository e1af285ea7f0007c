/*
 * Editor-created asset listing the available skins, each pairing a string id with its sprite.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_skins_ref", menuName = "PoolZ/New Skins Ref")]
public class SkinsRef : ScriptableObject
{
    [SerializeField]
    public List<SkinDef> skins;
}

[System.Serializable]
public class SkinDef {
    public string id;
    public Sprite sprite;
}
