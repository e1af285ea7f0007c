/*
 * A clickable color swatch: Setup stores a BackgroundColorDef, tints the image with it and
 * registers a callback that Select invokes with this slot.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShopBgColorSlot : MonoBehaviour
{
    public Image image;

    public BackgroundColorDef ColorDef { get; private set; }

    class SelectEvent : UnityEvent<UIShopBgColorSlot>
    {
    }
    SelectEvent onSelect = new SelectEvent();

    public void Setup(BackgroundColorDef col, UnityAction<UIShopBgColorSlot> onSelectedAction)
    {
        ColorDef = col;

        // Listeners accumulate, so each Setup call adds another callback.
        onSelect.AddListener(onSelectedAction);

        image.color = col.color;
    }

    public void Select()
    {
        onSelect.Invoke(this);
    }
}
