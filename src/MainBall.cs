/*
 * Main ball whose IsPowered setter switches between the powered and normal states. It starts or
 * stops the power particles and applies the matching stat set. On power-up it also plays a
 * one-shot effect, when one is assigned, under the grandparent of the ball's transform.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class MainBall : SpecificBall
{
    public ParticleSystem powerFx;
    public FX powerStartFx;
    public BallStat normalStats;
    public BallStat powerStats;

    private bool isPowered;
    public bool IsPowered
    {
        get
        {
            return isPowered;
        }
        set
        {
            // The effects and stats are applied on every set, so setting true twice replays the
            // power-up effects.
            isPowered = value;
            if (isPowered)
            {
                powerFx.Play();
                powerStats.ApplyNow();
                if (powerStartFx)
                {
                    powerStartFx.PlayInstance(transform, transform.parent.parent);
                }
            }
            else
            {
                powerFx.Stop();
                normalStats.ApplyNow();
            }
        }
    }
}
