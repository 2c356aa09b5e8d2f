/*
 * Tracks whether the simulation runs and starts or stops it across the scene. Play and Stop each
 * return early when already in that state. Otherwise they play their sound, call Play or Stop on
 * the Block of every active object tagged Blocks, and set the flag last. TogglePlay picks one of
 * the two from the flag.
 */
using UnityEngine;

public class SimulationTrigger : MonoBehaviour
{
    public AudioClip playSound;
    public AudioClip stopSound;

    AudioSource _audio;

    private bool _simulating;

    void Awake()
    {
        _audio = GetComponent<AudioSource>();
    }

    public bool isSimulating
    {
        get
        {
            return _simulating;
        }
    }

    public void TogglePlay()
    {
        if (_simulating)
        {
            Stop();
        }
        else
        {
            Play();
        }
    }

    public void Play()
    {
        if (_simulating)
        {
            return;
        }

        _audio.clip = playSound;
        _audio.Play();

        Debug.Log("Simulate!");

        // The tag search finds only active objects.
        var activableBlocks = GameObject.FindGameObjectsWithTag("Blocks");

        foreach (var blockObject in activableBlocks)
        {
            ActivableBlck.Block scriptBlock = blockObject.GetComponent<ActivableBlck.Block>();
            if (scriptBlock != null && scriptBlock.gameObject.activeSelf)
            {
                scriptBlock.Play();
            }
        }

        _simulating = true;
    }

    public void Stop()
    {
        if (!_simulating)
        {
            return;
        }

        _audio.clip = stopSound;
        _audio.Play();

        Debug.Log("Freeze all motor functions");

        // Because the tag search finds only active objects, a block deactivated during a run is
        // not reached by this Stop.
        var activableBlocks = GameObject.FindGameObjectsWithTag("Blocks");

        foreach (var blockObject in activableBlocks)
        {
            ActivableBlck.Block scriptBlock = blockObject.GetComponent<ActivableBlck.Block>();
            if (scriptBlock != null && scriptBlock.gameObject.activeSelf)
            {
                scriptBlock.Stop();
            }
        }

        _simulating = false;
    }
}
