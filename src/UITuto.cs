/*
 * Tutorial pager. Show starts at the first step, Next advances and applies each TutoStep's sprite
 * and localization key, and after the last step it marks the tutorial seen through
 * metaGameController and hides.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITuto : UIMenu
{
    [SerializeField] private TutoStep[] steps;

    [SerializeField] private Image image;
    [SerializeField] private OHM.UnityToolkit.Localization.LocalizedText text;
    private int stepIdx;

    public override void Show()
    {
        base.Show();

        // Each Show restarts from step 0.
        stepIdx = 0;
        ApplyCurrentStep();
    }

    public void Next()
    {
        stepIdx++;
        // For example, with 3 steps the third Next raises stepIdx to 3, which ends the tutorial
        // instead of indexing.
        if(stepIdx >= steps.Length)
        {
            metaGameController.SetTutoSeen();
            Hide();
        } else
        {
            ApplyCurrentStep();
        }
    }

    void ApplyCurrentStep()
    {
        var step = steps[stepIdx];

        image.sprite = step.image;
        text.ChangeKey(step.textKey);
    }
}

/// <summary>
/// One tutorial page set in the Inspector: a sprite, plus the key passed to
/// LocalizedText.ChangeKey.
/// </summary>
[System.Serializable]
public class TutoStep
{
    public Sprite image;
    public string textKey;
}
