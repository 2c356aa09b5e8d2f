/*
 * While the simulation runs, a block tagged Blocks that enters the trigger stops every AudioSource
 * in the scene, plays FinalMusic on this object's source and starts a coroutine that fires the
 * confetti emitters. Play only arms the trigger. Stop disarms it, ends the shooter, clears each
 * emitter and silences the music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ActivableBlck
{

    public class EndOfTheWorldButton : Block
    {
        SphereCollider _collider;
        AudioSource bgm_AudioSource;

        public AudioClip FinalMusic;

        public Object[] Emitters;
        public float[] ConfettiShootAtTime;

        void Awake()
        {
            _collider = GetComponent<SphereCollider>();

            bgm_AudioSource = GetComponent<AudioSource>();

            // Emitters holds the ConfettiFinale objects that exist when Awake runs, and the casts
            // below rely on that. Emitters created later are never fired.
            Emitters = FindObjectsOfType(typeof(ConfettiFinale));
        }

        void OnTriggerEnter(Collider other)
        {
            if (_IsPlaying && other.tag == "Blocks")
            {
                GranFinale();
            }
        }

        private void GranFinale()
        {
            // The list includes this object's own source. It is stopped here and then given the
            // final clip.
            Object[] soundsToStop = FindObjectsOfType(typeof(AudioSource));
            for (int i = 0; i < soundsToStop.Length; i++)
            {
                (soundsToStop[i] as AudioSource).Stop();
            }

            bgm_AudioSource.clip = FinalMusic;
            bgm_AudioSource.Play();

            // After a 1 s wait, the shooter fires every emitter every 0.8 to 1 s until Stop ends
            // the run.
            StartCoroutine(ConfettiShooter());
        }

        public override void Play()
        {
            _IsPlaying = true;
        }

        public override void Stop()
        {
            _IsPlaying = false;
            StopAllCoroutines();

            // StopAndClear also cancels each emitter's pending delayed play and stop calls, so no
            // burst starts after the run ends.
            for (int i = 0; i < Emitters.Length; i++)
            {
                (Emitters[i] as ConfettiFinale).StopAndClear();
            }

            bgm_AudioSource.Stop();
        }

        IEnumerator ConfettiShooter()
        {
            yield return new WaitForSeconds(1.0f);
            // Runs until StopAllCoroutines in Stop. Each shot triggers every emitter, and each
            // emitter then waits its own random delay before emitting.
            while (true)
            {
                shootConfetti();
                yield return new WaitForSeconds(Random.Range(0.8f, 1f));
            }
        }

        void shootConfetti()
        {
            for (int i = 0; i < Emitters.Length; i++)
            {
                (Emitters[i] as ConfettiFinale).Play();
            }
        }

        void StopShootConfetti()
        {
            for (int i = 0; i < Emitters.Length; i++)
            {
                (Emitters[i] as ConfettiFinale).Stop();
            }
        }
    }
}
