using UnityEngine;

public class TearTracker : MonoBehaviour
{
    private ParticleSystem[] particles;
    /// <summary>
    /// Total particle count from the previous physics step; FixedUpdate compares against it to
    /// detect new emissions.
    /// </summary>
    private int currentParticleCount;

    void Start()
    {
        particles = GetComponentsInChildren<ParticleSystem>();
    }

    void FixedUpdate()
    {
        //sums all particle count in children
        int sum = 0;
        for (int i = 0; i < particles.Length; i++)
        {
            sum += particles[i].particleCount;
        }
        // Fires the event once per step when the total rises, e.g. 5 to 7 plays it once, not
        // twice.
        if (sum > currentParticleCount)
        {
            SoundEngine.Event("Gravedigger_FightIntro_Tear", gameObject);
        }
        currentParticleCount = sum;
    }

    void OnParticleCollision(GameObject other)
    {
        // If stored 5, one particle collides and dies while one spawns, the sum stays 5 but
        // exceeds the lowered 4, so the sound still plays.
        currentParticleCount -= 1;
    }
}
