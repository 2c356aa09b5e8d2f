// A stand-in for the Unity engine, not the engine itself: input that the host sets each frame,
// the cursor, and sound, animation, particle and camera components that only keep their state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Backspace,
        Return,
        Escape,
        Space,
        A,
        D,
        Q,
        R,
        S,
        W,
        Z,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        LeftShift,
        KeypadPlus,
        KeypadMinus,
        Mouse0,
        Mouse1
    }

    public static class Input
    {
        internal static ICollection<KeyCode> _held = new KeyCode[0];
        internal static ICollection<KeyCode> _pressed = new KeyCode[0];
        internal static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName) => _axes[axisName];

        public static bool GetKey(KeyCode key) => _held.Contains(key) || _pressed.Contains(key);

        public static bool GetKeyDown(KeyCode key) => _pressed.Contains(key);

        public static bool GetKeyDown(string name) => GetKeyDown(Enum.Parse<KeyCode>(name.Replace(" ", ""), true));

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop is called, unlike Unity, where it turns false once the
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Animation : Component
    {
        /// <summary>The last animation played, for the host to show.</summary>
        public string played { get; private set; }

        public void Play(string animation) => played = animation;
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear,
        StopEmitting
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        /// <summary>
        /// Both arguments are ignored, and only the flag changes.
        /// </summary>
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) => isPlaying = false;
    }

    public class Camera : Component
    {
    }
}
