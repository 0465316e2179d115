using UnityEngine;

/// <summary>
/// Plays its particle system for a while, then stops it.
/// </summary>
public class TemporaryParticles : MonoBehaviour
{
    private ParticleSystem particles;
    private float timer;

    void Awake()
    {
        particles = GetComponent<ParticleSystem>();
    }

    public void Emit(float time)
    {
        timer = time;
        particles.Play();
    }

    void Update()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                particles.Stop();
            }
        }
    }
}
