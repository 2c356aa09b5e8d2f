using UnityEngine;

namespace ActivableBlck
{
    /// <summary>
    /// Base of the blocks that act during a run. Play records where the block stands and lets its
    /// body move, and Stop freezes the body and puts the block back there.
    /// </summary>
    public class Block : MonoBehaviour
    {
        protected bool _IsPlaying;
        protected Rigidbody _rb;

        private Vector3 _startPosition;
        private Quaternion _startRotation;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody>();
        }

        public void InitializePosition()
        {
            _startPosition = transform.position;
            _startRotation = transform.rotation;
        }

        public virtual void Play()
        {
            InitializePosition();
            _IsPlaying = true;

            if (_rb != null)
            {
                _rb.isKinematic = false;
            }
        }

        public virtual void Stop()
        {
            // A block that was not in the run, such as the ghost, stays where it is.
            if (_IsPlaying)
            {
                transform.position = _startPosition;
                transform.rotation = _startRotation;
            }
            _IsPlaying = false;

            if (_rb != null)
            {
                _rb.velocity = Vector3.zero;
                _rb.isKinematic = true;
            }
        }

        protected void PlaySound(AudioClip clip)
        {
            AudioSource audio = GetComponent<AudioSource>();
            audio.clip = clip;
            audio.Play();
        }
    }
}
