/*
 * Drives a particle system from the gap between the main ball and this object. Beyond maxDist the
 * particles stop. Within maxDist they play, and the emission rate and start lifetime are read from
 * curves sampled at the normalised gap. The MainBall is searched for every frame.
 */
using UnityEngine;

public class NearRadar : MonoBehaviour
{
    public ParticleSystem powerFx;

    [Space]
    [SerializeField]
    private float maxDist;
    [SerializeField]
    private AnimationCurve rateCurve;
    [SerializeField]
    private AnimationCurve lifeTimeCurve;
    
    void Update()
    {
        var main = FindObjectOfType<MainBall>();
        if (main!=null)
        {
            float dist = (main.transform.position - transform.position).magnitude;
            // Uses the same half-scale subtraction as NearBlink.
            dist -= main.transform.parent.localScale.x * 0.5f;
            dist -= transform.parent.localScale.x * 0.5f;

            if (dist>maxDist)
            {
                powerFx.Stop();
            }
            else
            {
                if (!powerFx.isPlaying)
                    powerFx.Play();

                // Example: a gap of 2 with maxDist 8 samples the curves at 0.25; overlapping balls
                // give a negative sample point.
                var n = dist / maxDist;

                // The module structs write straight through to the particle system, so assigning
                // to these local copies takes effect.
                var emi = powerFx.emission;
                emi.rateOverTime = rateCurve.Evaluate(n);

                var m = powerFx.main;
                m.startLifetime = lifeTimeCurve.Evaluate(n);
            }
        }
    }
}
