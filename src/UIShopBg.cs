/*
 * Background shop menu. Awake builds one slot per background and one per color, and each slot
 * reports clicks to OnSkinSelected or OnColorSelected. Show selects the current background and
 * color. Refresh redraws the slots and buttons and sends the selected pair to metaGameController
 * through SetBG, so every selection change is applied even before a purchase or equip. Picking a
 * color calls SetColor at once. OnBack calls SetCurrentBg before returning to the main menu.
 */
using UnityEngine;
using OHM.UnityToolkit.Pooling;
using UnityEngine.UI;
using TMPro;

public class UIShopBg : UIMenu
{
    [Space]
    public UIMainMenu mainMenu;

    [Space]
    public BackgroundsRef backgrounds;
    [Space]
    public Image skinButtonImage;


    [Space]
    [SerializeField] private UIShopBgSlot bgSlotPrefab;
    [SerializeField] private UIShopBgColorSlot colorSlotPrefab;

    [Space]
    [SerializeField] public Transform skinsCont;
    public GameObject purchaseSkinButton;
    public GameObject equipSkinButton;
    public GameObject equipedSkinLbl;

    public Transform colorsCont;

    [Space]
    public Animator purchaseAnimator;
    public TextMeshProUGUI purchaseCost;

    /// <summary>
    /// One slot per background, in backgrounds order; it is built once in Awake.
    /// </summary>
    private System.Collections.Generic.List<UIShopBgSlot> bgSlots;
    UIShopBgSlot currentSelection;

    private System.Collections.Generic.List<UIShopBgColorSlot> colorSlots;
    /// <summary>
    /// The chosen color; it tints every background slot and the shop button.
    /// </summary>
    UIShopBgColorSlot currentColor;


    public void Awake()
    {
        bgSlots = new System.Collections.Generic.List<UIShopBgSlot>(backgrounds.backgrounds.Count);

        foreach (var bg in backgrounds.backgrounds)
        {
            var item = PoolsManager.InstantiatePrefab<UIShopBgSlot>(bgSlotPrefab, skinsCont);

            item.Setup(bg, OnSkinSelected);

            bgSlots.Add(item);

            item.gameObject.SetActive(true);
        }

        colorSlots = new System.Collections.Generic.List<UIShopBgColorSlot>();
        foreach (var col in backgrounds.colors)
        {
            var item = PoolsManager.InstantiatePrefab<UIShopBgColorSlot>(colorSlotPrefab, colorsCont);

            item.Setup(col, OnColorSelected);
            colorSlots.Add(item);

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

        // Either lookup can return null when the stored value matches no slot; Refresh then skips
        // the parts that need it.
        currentSelection = bgSlots.Find(sk => sk.Background == metaGameController.GetCurrentBg());
        currentColor = colorSlots.Find(sk => sk.ColorDef == metaGameController.GetCurrentBgColor());

        Refresh();
    }

    public void OnSkinSelected(UIShopBgSlot slot)
    {
        currentSelection = slot;
        Refresh();
    }
    public void OnColorSelected(UIShopBgColorSlot slot)
    {
        currentColor = slot;
        // The color reaches metaGameController immediately, while the background choice only
        // reaches it through SetBG in Refresh.
        metaGameController.SetColor(slot.ColorDef);
        Refresh();
    }

    void Refresh()
    {
        if (!toEnableOnShow.activeSelf) return;

        if (currentSelection != null)
        {
            // The button shows the background returned by GetCurrentBg, tinted by the chosen color
            // when there is one.
            skinButtonImage.sprite = metaGameController.GetCurrentBg().shopImage;
            if (currentColor != null) skinButtonImage.color = currentColor.ColorDef.color;
        }

        // Slot flags and tint are updated only when a color is chosen; with no color, the slots
        // keep their previous state.
        if (currentColor != null)
        {
            foreach (var skinItem in bgSlots)
            {
                skinItem.SetSelected(skinItem == currentSelection);
                skinItem.SetEquiped(skinItem.Background.id == metaGameController.GetCurrentBg().id);
                skinItem.SetLocked(!metaGameController.IsBgUnlocked(skinItem.Background));
                skinItem.SetColor(currentColor.ColorDef.color);
            }
        }

        // Unity's object bool test is true only when both references are set and not destroyed.
        if (currentSelection && currentColor)
        {
            // Passes the selected background, even a locked one, together with the color on every
            // refresh.
            metaGameController.SetBG(currentSelection.Background, currentColor.ColorDef);
            RefreshSkinButton();
        }
    }

    void RefreshSkinButton()
    {
        purchaseSkinButton.SetActive(currentSelection != null && !metaGameController.IsBgUnlocked(currentSelection.Background));
        equipSkinButton.SetActive(currentSelection != null && metaGameController.IsBgUnlocked(currentSelection.Background) && currentSelection.Background.id != metaGameController.StoredPlayerData.currentBg);
        equipedSkinLbl.SetActive(currentSelection != null && currentSelection.Background.id == metaGameController.StoredPlayerData.currentBg);

        // The ON flag is written only while the animator's object is active.
        if (purchaseAnimator.gameObject.activeSelf)
        {
            purchaseAnimator.SetBool("ON", metaGameController.CanPurchaseBG(currentSelection.Background));
        }

        // Reads currentSelection without a null check; Refresh only calls this after confirming
        // both selections are set.
        purchaseCost.text = currentSelection.Background.cost.count.ToString();
    }

    public void PurchaseCurrent()
    {
        // Purchasing buys and equips in one step.
        metaGameController.PurchaseBg(currentSelection.Background);
        metaGameController.EquipBg(currentSelection.Background);
        Refresh();
    }

    public void EquipCurrent()
    {
        metaGameController.EquipBg(currentSelection.Background);
        Refresh();
    }

    public override bool OnBack()
    {
        if (base.OnBack())
        {
            // Runs only when base.OnBack accepts, before the main menu is shown.
            metaGameController.SetCurrentBg();
            mainMenu.Show();
            return true;
        }
        return false;
    }

    public void Back()
    {
        OnBack();
    }
}
