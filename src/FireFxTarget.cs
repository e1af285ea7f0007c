/*
 * Pulls the live particles of a particle system toward a target every frame, in edit mode too, so
 * the effect converges as it plays. Go restarts the system for testing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FireFxTarget : MonoBehaviour
{
    [SerializeField] private ParticleSystem system;
    [SerializeField] public Transform target;
    [SerializeField] private float duration;

    /// <summary>
    /// The buffer is shared by every instance, so at most 1000 particles are read and moved.
    /// </summary>
    private static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];


    [ContextMenu("Test")]
    public void Go()
    {
        if (system == null)
        {
            system = GetComponent<ParticleSystem>();
        }
        system.Stop();
        system.Play();
    }


    void Update()
    {
        if (system == null)
        {
            system = GetComponent<ParticleSystem>();
        }
        // Fraction of the configured duration elapsed since the system started; 0.5 s into a 2 s
        // duration gives 0.25.
        float normalizedTimeSinceSpawn = system.time / duration;
        int numParticlesAlive = system.GetParticles(particles);
        for (int i = 0; i < numParticlesAlive; i++)
        {
            ParticleSystem.Particle particle = particles[i];
            Vector3 toPosition = target.position - particle.position;
            Vector3 progressingPos = particle.position + toPosition * normalizedTimeSinceSpawn;
            // With a quarter of the duration gone and half its lifetime used, a particle moves
            // 0.25 × 0.5 = 12.5% of its remaining distance to the target this frame. Repeated each
            // frame, this pull grows as time passes.
            particle.position = Vector3.Lerp(particle.position, progressingPos, 1f - particle.remainingLifetime / particle.startLifetime);

            particles[i] = particle;
        }
        system.SetParticles(particles, numParticlesAlive);
    }
}
