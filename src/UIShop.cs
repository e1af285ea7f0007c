/*
 * Skin shop menu. Awake builds one UIShopSkinItem per entry in skins, and each item reports clicks
 * back to OnSkinSelected. Show or ShowFromGacha picks the selection and calls Refresh, which
 * redraws the item flags, the preview sprites and the purchase, equip and gacha controls from
 * metaGameController state. Refresh also runs whenever stored player data changes, through the
 * listener added in Start, but returns early while the menu is hidden. The purchase, equip and
 * gacha actions call metaGameController and then refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using OHM.UnityToolkit.UI;
using OHM.UnityToolkit.Pooling;

public class UIShop : UIMenu
{
    [Space]
    public UIMainMenu mainMenu;

    [Space]
    public SkinsRef skins;
    [Space]
    public Image currentSkinImage;
    public Image skinButtonImage;

    [Space]
    public Transform skinsCont;
    public GameObject purchaseSkinButton;
    public GameObject equipSkinButton;
    public GameObject equipedSkinLbl;

    [Space]
    public GameObject gachaButton;
    public Animator gachaAnimator;
    public TextMeshProUGUI gachaCost;

    [Space]
    public UIShopSkinItem skinPrefab;

    /// <summary>
    /// Holds one item per skin, in the order of skins.skins; it is built once in Awake.
    /// </summary>
    private List<UIShopSkinItem> skinsItems;

    /// <summary>
    /// The previewed item; it may differ from the equipped skin and is null when no item matches.
    /// </summary>
    private UIShopSkinItem currentSelection;

    public void Awake()
    {
        skinsItems = new List<UIShopSkinItem>(skins.skins.Count);

        foreach (var skin in skins.skins)
        {
            var item= PoolsManager.InstantiatePrefab<UIShopSkinItem>(skinPrefab, skinsCont);

            item.Setup(skin, OnSkinSelected);

            skinsItems.Add(item);

            item.gameObject.SetActive(true);
        }
    }

    public void Start()
    {
        // Refresh ignores these updates while the menu's content is inactive.
        metaGameController.onStoredPlayerDataUpdated.AddListener(Refresh);
    }

    public override void Show()
    {
        base.Show();

        // Show clears the Gacha flag that ShowFromGacha sets.
        animator.SetBool("Gacha", false);

        // The selection starts on the equipped skin; if no item matches, currentSelection is null
        // and the three skin buttons stay hidden.
        currentSelection = skinsItems.Find(sk => sk.Skin == metaGameController.GetCurrentSkin());

        Refresh();
    }

    public void ShowFromGacha(SkinDef skin, GameObject obj)
    {
        // Set before base.Show, whereas Show resets it after base.Show.
        animator.SetBool("Gacha", true);

        base.Show();

        currentSelection = skinsItems.Find(sk => sk.Skin == skin);

        Refresh();

        // Places the preview image over the given world object, then starts its UIMoveToTarget
        // move.
        OHM.UnityToolkit.UIUtils.AlignToWorldObject(obj.transform, currentSkinImage.GetComponent<RectTransform>());
        currentSkinImage.GetComponent<UIMoveToTarget>().StartMove();
    }

    private void RefreshGachaButton()
    {
        // Stays true only if every skin is unlocked, and in that case the gacha button is hidden.
        // For example, three skins with one still locked give false, so the button and its cost
        // are shown.
        bool areAllSkinDone = true;
        foreach(var skinDef in skins.skins)
        {
            if(metaGameController.IsSkinUnlocked(skinDef) == false)
            {
                areAllSkinDone = false;
            }
        }

        gachaButton.SetActive(!areAllSkinDone);

        if (!areAllSkinDone)
        {
            gachaCost.text = metaGameController.metaDef.gachaCost.count.ToString();
            bool canGacha = metaGameController.CanStartGacha();

            // The ON flag is written only while the animator's object is active.
            if (gachaAnimator.gameObject.activeSelf)
            {
                gachaAnimator.SetBool("ON", canGacha);
            }
        }
    }

    public override bool OnBack()
    {
        if (base.OnBack())
        {
            mainMenu.Show();
            return true;
        }
        return false;
    }

    public void Back()
    {
        OnBack();
    }

    void Refresh()
    {
        // Does nothing while the menu's content is inactive, so data updates received while hidden
        // wait until Show calls Refresh.
        if (!toEnableOnShow.activeSelf)
            return;

        if (currentSelection != null)
        {
            currentSkinImage.sprite = currentSelection.Skin.sprite;
            // The shop button shows the equipped skin, not the previewed one.
            skinButtonImage.sprite = metaGameController.GetCurrentSkin().sprite;
        }

        foreach(var skinItem in skinsItems)
        {
            skinItem.SetSelected(skinItem == currentSelection);
            skinItem.SetEquiped(skinItem.Skin.id == metaGameController.GetCurrentSkin().id);
            skinItem.SetLocked(!metaGameController.IsSkinUnlocked(skinItem.Skin));
        }

        RefreshSkinButton();

        RefreshGachaButton();
    }

    void RefreshSkinButton()
    {
        // Purchase shows for a locked selection, equip shows for an unlocked one that is not the
        // stored current skin, and the label shows for the stored current skin; with no selection,
        // all three are hidden.
        purchaseSkinButton.SetActive(currentSelection != null && !metaGameController.IsSkinUnlocked(currentSelection.Skin));
        equipSkinButton.SetActive(currentSelection != null && metaGameController.IsSkinUnlocked(currentSelection.Skin) && currentSelection.Skin.id != metaGameController.StoredPlayerData.currentSkin);
        equipedSkinLbl.SetActive(currentSelection != null && currentSelection.Skin.id == metaGameController.StoredPlayerData.currentSkin);
    }

    public void OnSkinSelected(UIShopSkinItem skinItem)
    {
        currentSelection = skinItem;
        Refresh();
    }

    public void EquipeCurrentSkin()
    {
        // Relies on currentSelection being set; the equip button is only active when it is.
        metaGameController.EquipSkin(currentSelection.Skin);
        Refresh();
    }

    public void PurchaseCurrentSkin()
    {
        metaGameController.UnlockSkin(currentSelection.Skin);
        // Purchasing unlocks and equips in one step.
        metaGameController.EquipSkin(currentSelection.Skin);
        Refresh();
    }

    public void Gacha()
    {
        metaGameController.StartGacha();
    }
}
