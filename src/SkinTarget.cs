/*
 * Applies a skin definition by storing it and copying its sprite onto the target renderer.
 */
using UnityEngine;

public class SkinTarget : MonoBehaviour
{
    public SpriteRenderer spriteToSkin;

    public SkinDef Skin { get; private set; }

    public void SetSkin(SkinDef skin)
    {
        Skin = skin;

        spriteToSkin.sprite = skin.sprite;
    }
}
