/*
 * A skin entry in the shop. Setup stores a SkinDef, shows its sprite, clears the equipped and
 * selected overlays and registers the callback that Select fires with this item; the Set methods
 * toggle the overlay objects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShopSkinItem : MonoBehaviour
{
    public GameObject equipedObj;
    public GameObject selectedObj;
    public GameObject lockedObj;
    public Image skinImage;

    public SkinDef Skin { get; private set; }

    class SelectEvent : UnityEvent<UIShopSkinItem>
    {
    }
    SelectEvent onSelect = new SelectEvent();

    public void Setup(SkinDef skin, UnityAction<UIShopSkinItem> onSelectedAction)
    {
        Skin = skin;

        // Listeners accumulate across Setup calls, so each call adds another callback.
        onSelect.AddListener(onSelectedAction);

        skinImage.sprite = skin.sprite;

        // The locked overlay is not reset here; the shop sets it on each refresh.
        SetEquiped(false);
        SetSelected(false);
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

    public void Select()
    {
        onSelect.Invoke(this);
    }
}
