/*
 * Builds the scene once, then reads standard input to its end and passes each line to Execute,
 * which returns false for anything it cannot parse. The first word picks a command, and its
 * numbers and ids are checked in the case guards before any frame runs. Every command except show
 * drives Engine.Frame in steps of 1/60 s, passing held keys, keys pressed this frame, mouse motion
 * and scroll. Ids are indexes into Engine.Created, which show prints and which touch and stay read
 * back through Body, so a block cloned later gets the next free id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then plays it from commands read one a line, running frames of
/// 1/60 s in place of the engine's player loop.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame is 1/60 s, about 0.0167 s, so one second of waiting runs 60 frames.
    /// </summary>
    const float Step = 1 / 60f;
    static readonly KeyCode[] None = new KeyCode[0];

    public static void Main()
    {
        GameScene.Build();
        string line;
        // Reading stops at the end of input; a bad line prints an error and the loop goes on.
        while ((line = Console.ReadLine()) != null)
        {
            if (!Execute(line))
            {
                Console.WriteLine("error: not a command: " + line);
            }
        }
    }

    /// <summary>Runs one command; false, with nothing done, when the line is none.</summary>
    public static bool Execute(string line)
    {
        // Runs of spaces are dropped, so a blank line gives no words and counts as not a command.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return false;
        }
        string[] rest = words.Skip(1).ToArray();
        switch (words[0])
        {
            // Each case needs its own argument count and successful parses. A line that fails a
            // guard falls through to the key check below, so "wait x" ends as not a command,
            // because neither wait nor x is a key name.
            case "show" when rest.Length == 0:
                Show();
                return true;
            // look runs one frame with the two numbers as the mouse axes and no keys.
            case "look" when rest.Length == 2 && Number(rest[0], out float dx) && Number(rest[1], out float dy):
                Engine.Frame(Step, None, None, dx, dy);
                return true;
            case "wheel" when rest.Length == 1 && Number(rest[0], out float scroll):
                Engine.Frame(Step, None, None, 0, 0, scroll);
                return true;
            case "wait" when rest.Length == 1 && Number(rest[0], out float seconds):
                Frames(seconds, None, false);
                return true;
            // With no key names after the seconds, Keys returns true with an empty array, so "hold
            // 1" just waits 60 frames.
            case "hold" when rest.Length >= 1 && Number(rest[0], out float seconds) && Keys(rest.Skip(1), out KeyCode[] keys):
                Frames(seconds, keys, true);
                return true;
            // Both colliders get OnTriggerEnter before a single frame runs.
            case "touch" when rest.Length == 2 && Body(rest[0], out Collider a) && Body(rest[1], out Collider b):
                Contact("OnTriggerEnter", a, b);
                Frames(0, None, false);
                return true;
            case "stay" when rest.Length == 3 && Number(rest[0], out float seconds) && Body(rest[1], out Collider a) && Body(rest[2], out Collider b):
                // OnTriggerStay is sent both ways before each frame, so "stay 0.5 3 4" delivers it
                // 30 times.
                Frames(seconds, None, false, () => Contact("OnTriggerStay", a, b));
                return true;
        }
        // A line made only of key names presses all of them for one frame, as in "w space"; one
        // unknown word makes the whole line fail.
        if (Keys(words, out KeyCode[] pressed))
        {
            Engine.Frame(Step, None, pressed);
            return true;
        }
        return false;
    }

    /// <summary>At least one frame; held keys are pressed in the first.</summary>
    static void Frames(float seconds, KeyCode[] keys, bool hold, Action eachFrame = null)
    {
        // The time is rounded to whole frames with a minimum of one: 0.5 s gives 30 frames, while
        // 0 or a negative time still gives 1.
        int count = Math.Max(1, (int)Math.Round(seconds / Step));
        for (int i = 0; i < count; i++)
        {
            eachFrame?.Invoke();
            // With hold the keys stay down every frame, but they count as pressed only in the
            // first, so GetKeyDown fires once.
            Engine.Frame(Step, hold ? keys : None, i == 0 ? keys : None);
        }
    }

    static void Contact(string message, Collider a, Collider b)
    {
        Engine.Send(a.gameObject, message, b);
        Engine.Send(b.gameObject, message, a);
    }

    static bool Number(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    static bool Keys(IEnumerable<string> words, out KeyCode[] keys)
    {
        // Enum.TryParse also accepts numbers such as "3", so words that start with a digit are
        // refused. Unknown names, and None itself, map to KeyCode.None, which marks failure. Case
        // is ignored.
        keys = words.Select(w => Enum.TryParse(w, true, out KeyCode key) && !char.IsDigit(w[0]) ? key : KeyCode.None).ToArray();
        return !keys.Contains(KeyCode.None);
    }

    /// <summary>The collider of an active scene object, by the id that show prints.</summary>
    static bool Body(string word, out Collider collider)
    {
        collider = null;
        // An id counts only while its object is active and in the scene, so templates, destroyed
        // objects and inactive objects are refused.
        if (int.TryParse(word, out int id) && id >= 0 && id < Engine.Created.Count && Engine.Scene().Contains(Engine.Created[id]))
        {
            collider = Engine.Created[id].GetComponent<Collider>();
        }
        // An object without a Collider is refused as well.
        return collider != null;
    }

    static void Show()
    {
        Console.WriteLine("cursor " + Cursor.lockState);
        IEnumerable<GameObject> scene = Engine.Scene();
        // Walking Created by index keeps each printed id equal to the one Body accepts, and
        // objects outside the live scene are skipped.
        for (int id = 0; id < Engine.Created.Count; id++)
        {
            GameObject go = Engine.Created[id];
            if (!scene.Contains(go))
            {
                continue;
            }
            string line = $"{id} {go.name} pos={go.transform.position} rot={go.transform.rotation.eulerAngles} layer={go.layer} tag={go.tag}";
            Rigidbody body = go.GetComponent<Rigidbody>();
            AudioSource audio = go.GetComponent<AudioSource>();
            ParticleSystem particles = go.GetComponent<ParticleSystem>();
            Animation animation = go.GetComponent<Animation>();
            if (body != null)
            {
                line += " velocity=" + body.velocity;
            }
            if (audio != null && audio.isPlaying)
            {
                // This is the clip's name, which GameScene set to the name of the field that held
                // it.
                line += " plays=" + audio.clip?.name;
            }
            if (particles != null)
            {
                line += particles.isPlaying ? " particles=on" : " particles=off";
            }
            if (animation != null && animation.played != null)
            {
                line += " animation=" + animation.played;
            }
            Console.WriteLine(line);
        }
    }
}
