/*
 * Plays the hit clip on this object's AudioSource whenever the rigidbody's speed changes by more
 * than 0.5 between two frames, as on an impact.
 */
using UnityEngine;

public class HitSoundDetector : MonoBehaviour
{
    [SerializeField]
    private AudioClip _hitSound;

    AudioSource _audio;
    Rigidbody _rb;

    private float _previousVelocity;

    void Awake()
    {
        _audio = GetComponent<AudioSource>();
        _rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        float velocity = _rb.velocity.magnitude;
        float deltaVelocity = Mathf.Abs(velocity - _previousVelocity);

        // For example, a drop from 3.0 to 2.2 plays the sound, while a change of 0.5 or less does
        // not.
        if (deltaVelocity > 0.5f)
        {
            PlayHit();
        }

        _previousVelocity = velocity;
    }


    void PlayHit()
    {
        _audio.clip = _hitSound;
        _audio.Play();
    }
}
