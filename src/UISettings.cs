/*
 * Settings menu that mirrors and saves the SFX preference, shows the build version and opens the
 * tutorial.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using OHM.UnityToolkit;

public class UISettings : UIMenu
{
    [SerializeField]
    private AudioManager audioManager;
    [SerializeField]
    private Toggle sfxToggle;
    [SerializeField]
    private TextMeshProUGUI versionTxt;
    [SerializeField]
    private UITuto tuto;

    public void Start()
    {
        versionTxt.text = VersionUtils.GetVersionData().GetVersionLongName();
    }

    public override void Show()
    {
        base.Show();
        UpdateSfxToggle();
    }

    private void UpdateSfxToggle()
    {
        sfxToggle.isOn = metaGameController.StoredPlayerData.sfxEnabled;
    }

    /// <summary>
    /// Saves the new value, applies it to the audio manager and re-syncs the toggle from the stored
    /// value.
    /// </summary>
    public void ToggleSFX(bool enabled)
    {
        metaGameController.StoredPlayerData.sfxEnabled = enabled;
        metaGameController.SavePlayerData();
        audioManager.SetSFXEnabled(metaGameController.StoredPlayerData.sfxEnabled);
        UpdateSfxToggle();
    }

    public void ShowTuto()
    {
        tuto.Show();
    }
}
