/*
 * Shows a ring of step markers around a timed bad ball, one for each turn of its
 * explosionTurnCount, plus a warning sprite as the explosion nears. Start clones the step prefab
 * once per turn, hides the prefab and lays out the ring, and each end of turn refreshes the layout
 * and the warning sprite. Update blinks the lit steps every frame, faster as TurnCount nears the
 * limit, and on the last turn before the explosion makes them pulse in a wave around the ring.
 * Once the ball is pre-destroyed, all markers and the warning are hidden and Update does nothing
 * more.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimedDisplay : MonoBehaviour, IEndTurnListener, IBallDestroyedListener
{
    public TimedDisplayStep timerStepPrefab;
    public float radius;
    public SpriteRenderer warnSprite;
    public int warnSpriteBeforeTurn;
    public float minBlinkSpeed;
    public float maxBlinkSpeed;

    private List<TimedDisplayStep> timerSteps;
    private Ball ball;
    private TimedBadBall timedBadBall;
    private bool destroyed;

    void Start()
    {
        destroyed = false;

        ball = GetComponentInParent<Ball>();
        // The TimedBadBall's explosionTurnCount at Start fixes how many markers are created.
        timedBadBall = ball.GetComponentInChildren<TimedBadBall>();

        timerSteps = new List<TimedDisplayStep>();
        for (int i = 0; i < timedBadBall.explosionTurnCount; ++i)
        {
            // Clones share the prefab's parent, so they are positioned in the same local space.
            var fx = Instantiate(timerStepPrefab, timerStepPrefab.transform.parent);
            timerSteps.Add(fx);
        }
        // The prefab is hidden after the clones are made, so the clones keep the active state it
        // had when copied.
        timerStepPrefab.gameObject.SetActive(false);

        UpdateTimerStepsVisibilty();
    }

    public void OnEndTurn()
    {
        UpdateTimerStepsVisibilty();
    }

    private void UpdateTimerStepsVisibilty()
    {
        if (destroyed)
        {
            warnSprite.gameObject.SetActive(false);
            for (int i = 0; i < timerSteps.Count; ++i)
            {
                var timerFx = timerSteps[i];
                timerFx.gameObject.SetActive(false);
            }
        }
        else
        {
            int turnCount = timedBadBall.explosionTurnCount;
            // With zero turns no markers exist, so there is nothing to lay out.
            if (turnCount == 0) return;

            // Example: with 4 turns the step is π/2, placing markers at 0°, 90°, 180° and 270° on
            // a circle of the given radius, each rotated to its own angle.
            float step = Mathf.PI * 2.0f / turnCount;
            float angle = 0;

            for (int i = 0; i < timerSteps.Count; ++i)
            {
                var timerFx = timerSteps[i];

                timerFx.SetAngle(angle);

                // A marker is visible when its index is below the current explosionTurnCount; the
                // marker count itself was fixed at Start.
                bool visible = i < turnCount;

                timerFx.gameObject.SetActive(visible);

                timerFx.transform.localPosition = new Vector3(
                    Mathf.Cos(angle) * radius,
                    Mathf.Sin(angle) * radius);

                angle += step;
            }

            // Example: with explosionTurnCount 5 and warnSpriteBeforeTurn 2, the warning shows
            // from TurnCount 3 onward.
            warnSprite.gameObject.SetActive(timedBadBall.TurnCount >= (timedBadBall.explosionTurnCount - warnSpriteBeforeTurn));
        }
    }

    public void Update()
    {
        if (destroyed) return;

        int turnCount = timedBadBall.explosionTurnCount;
        if (turnCount == 0) return;

        // Fraction of turns used; example: 2 of 4 gives 0.5, so the speed is halfway between
        // minBlinkSpeed and maxBlinkSpeed.
        float colorT = ((float)(timedBadBall.TurnCount) / timedBadBall.explosionTurnCount);

        float speed = Mathf.Lerp(minBlinkSpeed, maxBlinkSpeed, colorT);
        float blinkT = (Mathf.Cos(Time.time * speed) * 0.5f + 0.5f);

        // True on the final turn before the count reaches the limit.
        bool stepBlink = timedBadBall.TurnCount == (timedBadBall.explosionTurnCount - 1);

        // blinkT is already in 0..1, so this Lerp returns it unchanged.
        float time = Mathf.Lerp(0f, 1.0f, blinkT);
        float step = (Mathf.PI * 2.0f) / (timerSteps.Count);

        for (int i = 0; i < timerSteps.Count; ++i)
        {
            var timerFx = timerSteps[i];

            // Steps up to and including TurnCount are lit, so the first marker is lit even when
            // TurnCount is 0.
            var visible = i <= timedBadBall.TurnCount;
            float alpha;
            if (stepBlink)
            {
                // Each marker's phase is offset by its angle on the ring, so the pulse travels
                // around the ring.
                alpha = Mathf.Cos(Time.time * speed + i * step) * 0.5f + 0.5f;
            }
            else
            {
                alpha = time;
            }
            timerFx.SetBlinkState(visible, alpha);
        }

        var warnColor = warnSprite.color;
        // The warning's alpha follows the shared pulse even during the step wave.
        warnColor.a = time;
        warnSprite.color = warnColor;
    }

    public void OnDestroyed(Ball ball)
    {
    }

    public void OnPreDestroyed(Ball ball)
    {
        // Setting this flag stops Update and makes the refresh below hide everything.
        destroyed = true;

        UpdateTimerStepsVisibilty();
    }

    public int GetBallDestroyedListenerPriority()
    {
        return 0;
    }

    public int GetEndTurnListenerPriority()
    {
        return 101; // upper than TimedBadBall
    }
}
