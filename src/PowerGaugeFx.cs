/*
 * Mirrors a UI gauge's value every frame. It moves an anchored marker and a highlight fill to the
 * value, triggers the "Inc" animation on increases, and on decreases aims a light-ball effect at
 * the main ball. The base particles emit only while the gauge is above zero. The light-ball
 * particles emit only on frames where the value has dropped but stays above zero and a target
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

using OHM.UnityToolkit.UI;
using OHM.UnityToolkit;

public class PowerGaugeFx : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particles;
    [SerializeField]
    private UIIncrementableGauge linkedGauge;
    [SerializeField]
    private RectTransform rect;
    [SerializeField]
    private Image highlightGauge;
    [SerializeField]
    private Animator highlightAnimator;
    [SerializeField]
    private ParticleSystem lightBallParticles;
    [SerializeField]
    private UIAlignToWorldTarget lightBallTarget;
    
    /// <summary>
    /// Starting at -1 makes the first frame count as a change and, for any value above -1, as an
    /// increase.
    /// </summary>
    private float lastValue = -1;

    public void Update()
    {
        var curr = linkedGauge.CurrentValue;
        if (curr != lastValue)
        {
            // Equal min and max anchors pin the rect at fraction curr along its parent's width,
            // centred vertically.
            rect.anchorMin = new Vector2(curr, 0.5f);
            rect.anchorMax = new Vector2(curr, 0.5f);
            highlightGauge.fillAmount = curr;
            if (curr > lastValue)
            {
                highlightAnimator.SetTrigger("Inc");
            }
            else if (curr < lastValue)
            {
                var mainBall = FindObjectOfType<MainBall>();
                if (mainBall != null)
                {
                    lightBallTarget.target = mainBall.transform;
                }
                else
                {
                    lightBallTarget.target = null;
                }
            }
        }

        var emi = particles.emission;
        emi.rateOverTimeMultiplier = curr > 0f ? 1f : 0f;

        var emi2 = lightBallParticles.emission;
        // lastValue still holds the previous frame's value here, so this is true only on frames
        // where the value fell.
        emi2.enabled = (curr > 0f && curr < lastValue && lightBallTarget.target != null);

        // Must stay last, because every comparison above relies on the previous frame's value.
        lastValue = curr;
    }
}
