using UnityEngine;

/// <summary>
/// The game's backdrop: shows the chosen background sprite in the chosen colour (white without one),
/// or the fire colour while a power shot is armed.
/// </summary>
public class Background : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Color fireColor;

    private Color baseColor = Color.white;

    public void SetBackground(BackgroundDef bg, BackgroundColorDef color)
    {
        spriteRenderer.sprite = bg.sprite;
        baseColor = color != null ? color.color : Color.white;
        SetBaseColor();
    }

    public void SetFireColor()
    {
        spriteRenderer.color = fireColor;
    }

    public void SetBaseColor()
    {
        spriteRenderer.color = baseColor;
    }
}
