/*
 * Gives one ParticleSystem a short randomized burst. Play waits 0 to 0.3 s before emitting, and
 * emission stops after another 0 to 0.3 s. StopAndClear cancels those pending calls and wipes the
 * live particles.
 */
using UnityEngine;

public class ConfettiFinale : MonoBehaviour
{

    ParticleSystem particles;

    void Awake()
    {
        particles = GetComponent<ParticleSystem>();
    }

    public void StopAndClear()
    {
        CancelInvoke();
        particles.Stop(withChildren: false, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    public void Stop()
    {
        particles.Stop();
    }

    public void Play()
    {
        Invoke("PlayDelay", Random.Range(0.0f, 0.3f));
    }

    public void PlayDelay()
    {
        particles.Play();
        Invoke("Stop", Random.Range(0.0f, 0.3f));
    }

}
