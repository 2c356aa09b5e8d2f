using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ActivableBlck
{
    /// <summary>
    /// Contact with a Blocks-tagged object during a run toggles the sheep. The first touch starts
    /// it walking, and the next touch sets off an explosion one second later.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(SphereCollider))]
    public class BlockSheep : Block
    {
        public AudioClip[] Activated;
        public AudioClip SheepBoom;
        public float ExplosionForce = 100;
        public float explosionRadius = 10.0f;
        public float MovementTick = 0.05f;
        public float Speed = 2.0f;
        public GameObject Explosion_ParticleEffect;

        private SphereCollider _sphereCollider;
        private bool _activated;
        private WaitForSeconds _waitForMovement;
        private HashSet<Collider> _closeBeforePlay = new HashSet<Collider>();

        public void Start()
        {
            _sphereCollider = GetComponent<SphereCollider>();

            _waitForMovement = new WaitForSeconds(MovementTick);
        }

        public override void Play()
        {
            base.Play();
        }

        public override void Stop()
        {
            base.Stop();
            // Reset the toggle so the next run starts with a walk, end the walk and any pending
            // explosion, and show again the first child that Explode hid.
            _activated = false;
            StopAllCoroutines();
            CancelInvoke();
            transform.GetChild(0).gameObject.SetActive(true);
        }

        private void OnTriggerEnter(Collider other)
        {
            // Only objects tagged Blocks count. Other colliders neither start nor detonate the
            // sheep.
            if (other.gameObject.tag != "Blocks") { return; }

            if (!_IsPlaying)
            {
                return;
            }

            // Odd touches start a walk and even touches arm the explosion, so a third touch starts
            // another walk.
            _activated = !_activated;
            if (_activated)
            {
                PlaySound(Activated[Random.Range(0, Activated.Length)]);
                StartCoroutine(MoveForward());
            }

            else
            {
                Invoke("Explode", 1f);
            }
        }

        private IEnumerator MoveForward()
        {
            // Loops until Stop or deactivation. Each tick adds along forward the velocity change
            // that brings the speed back to Speed, for example 20 times per second when
            // MovementTick is 0.05.
            while (gameObject.activeSelf)
            {
                yield return _waitForMovement;

                float speedChange = Speed - _rb.velocity.magnitude;

                _rb.AddForce(gameObject.transform.forward * speedChange, ForceMode.VelocityChange);
            }
        }

        private void Explode()
        {
            GameObject pe = Object.Instantiate(Explosion_ParticleEffect);

            _rb.AddExplosionForce(ExplosionForce, gameObject.transform.position, explosionRadius);

            pe.transform.position = gameObject.transform.position;

            // Hides the first child. Stop shows it again.
            transform.GetChild(0).gameObject.SetActive(false);

            PlaySound(SheepBoom);
        }
    }
}
