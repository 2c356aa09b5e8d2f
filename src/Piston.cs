/*
 * On any trigger entry, plays the piston animation and bounce sound. It also gives an upward
 * impulse of 15 along the piston's up axis to the rigidbody found on the collider or, failing
 * that, on its parents.
 */
using UnityEngine;

public class Piston : MonoBehaviour
{

    public AudioClip _bounceSound;
    
    Animation _anim;
    AudioSource _audio;

    void Awake()
    {
        _anim = GetComponentInChildren<Animation>();
        _audio = GetComponent<AudioSource>();
    }
    
    void OnTriggerEnter(Collider other)
    {
        _anim.Play("PistonAnim");

        // add up-velocity
        Rigidbody rb = other.GetComponent<Rigidbody>();
        if (rb == null)
        {
            rb = other.GetComponentInParent<Rigidbody>();
        }

        if (rb != null)
        {
            rb.AddForce(transform.up * 15, ForceMode.Impulse);
        }


        _audio.clip = _bounceSound;
        _audio.Play();
    }
}
