/*
 * A background entry in the shop. Setup stores a BackgroundDef, shows its shop image and registers
 * the callback that Select fires with this slot, while the Set methods toggle the equipped,
 * selected and locked overlays and tint the image.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShopBgSlot : MonoBehaviour
{
    public GameObject equipedObj;
    public GameObject selectedObj;
    public GameObject lockedObj;
    public Image image;

    public BackgroundDef Background { get; private set; }

    class SelectEvent : UnityEvent<UIShopBgSlot>
    {
    }
    SelectEvent onSelect = new SelectEvent();

    public void Setup(BackgroundDef bg, UnityAction<UIShopBgSlot> onSelectedAction)
    {
        Background = bg;

        // Each Setup adds a listener without removing earlier ones, so two Setup calls make each
        // Select fire the callback twice.
        onSelect.AddListener(onSelectedAction);

        this.image.sprite = bg.shopImage;
    }

    public void SetEquiped(bool equiped)
    {
        equipedObj.SetActive(equiped);
    }
    public void SetSelected(bool selected)
    {
        selectedObj.SetActive(selected);
    }
    public void SetLocked(bool locked)
    {
        lockedObj.SetActive(locked);
    }
    /// <summary>
    /// Tints the shop image; the shop applies the chosen background color to all slots.
    /// </summary>
    public void SetColor(Color color)
    {
        image.color = color;
    }

    public void Select()
    {
        onSelect.Invoke(this);
    }

}
