/*
 * Plays the game through text commands and checks the scene, the audio, the bodies and the
 * inventory after each command. Each test starts from the player that GameScene.Build returns,
 * sends commands through Run, which asserts that each one is accepted, and finds objects by name
 * and layer to inspect them. Touch turns two objects into a command by their positions in
 * Engine.Created, so a block and the ball are addressed by index. Parallel runs are turned off
 * because the tests share the static scene and statics such as Cursor.lockState.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the start's scene and plays it with the start's commands: a click puts a ball
/// in the middle slot, and the wheel puts the block under test in the left one.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test builds its own scene and player.
    /// </summary>
    readonly GameObject _player = GameScene.Build();

    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            // The command is the failure message, so a failed step names itself.
            Assert.True(Program.Execute(line), line);
        }
    }

    /// <summary>
    /// The wheel count picks the block, as the tests show: 0 keeps the Piston, 1 gives the Sheep, 2
    /// the Tunnel and 3 the WindMill.
    /// </summary>
    static void PlaceBall(int wheel)
    {
        Run("Mouse0", "look -20 0");
        for (int i = 0; i < wheel; i++)
        {
            Run("wheel -1");
        }
    }

    /// <summary>The last active object of that name on the layer, Default for placed blocks.</summary>
    static GameObject Find(string name, int layer = 0) => Engine.Scene().Last(go => go.name == name && go.layer == layer);

    /// <summary>
    /// For example, with the block at index 3 and the ball at index 5, this gives "touch 3 5".
    /// Build the string before a run starts if the same objects must be named again later.
    /// </summary>
    static string Touch(string block, string verb = "touch") => $"{verb} {Engine.Created.IndexOf(Find(block))} {Engine.Created.IndexOf(Find("Ball(Clone)"))}";

    static string Playing(GameObject go)
    {
        AudioSource audio = go.GetComponent<AudioSource>();
        return audio.isPlaying ? audio.clip.name : null;
    }

    /// <summary>
    /// The tolerance is a distance of 0.02, and the message shows the actual vector.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.02f, $"{actual}");

    [Fact]
    public void LookAndFly()
    {
        Run("Mouse0", "look 90 0", "hold 1 W", "hold 0.5 Space", "Escape");
        // The player starts at (0, 2, 0), so one second of W after a 90 degree turn moves it 16
        // along x, and half a second of Space raises it by 8.
        Near(new Vector3(16, 10, 0), _player.transform.position);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void CameraIsStillWhileTheCursorIsFreeAndPitchIsClamped()
    {
        // Without the first click, neither looking nor moving has any effect.
        Run("look 30 0", "hold 1 W");
        Near(new Vector3(0, 2, 0), _player.transform.position);
        Assert.Equal(0, _player.transform.localEulerAngles.y);
        Run("Mouse0", "look 0 200", "look 0 10");
        // 271 is -89 wrapped into 0 to 360, and the comparison rounds both values to two decimals.
        Assert.Equal(271, _player.transform.localEulerAngles.x, 2);
    }

    [Fact]
    public void ChooseABlock()
    {
        Run("wheel -1", "wait 0.25");
        Assert.Equal("nextSound", Playing(_player));
        Assert.Equal(2, Find("InventoryCamera").transform.localPosition.x, 1);
        Near(new Vector3(330, 30, 0), Find("Ball(Clone)", 9).transform.localEulerAngles);
        Assert.True((Find("Sheep(Clone)", 9).transform.localEulerAngles - new Vector3(330, 30, 0)).magnitude > 10);
    }

    [Fact]
    public void SelectionWrapsAndWaitsDuringARun()
    {
        Inventory inventory = _player.GetComponent<Inventory>();
        Run("wheel 1");
        // Stepping up from index 0 wraps to the last index, 4.
        Assert.Equal(4, inventory.currentIndex);
        Run("wheel -1", "Return", "wheel -1");
        // Once Return has started a run, the wheel no longer changes the selection, so the index
        // stays at 0.
        Assert.Equal(0, inventory.currentIndex);
    }

    [Fact]
    public void BuildOnTheTrack()
    {
        Slot slot = Find("Slot1", 8).GetComponent<Slot>();
        Run("Mouse0", "R");
        Assert.True(slot.highlight.activeSelf);
        // R has turned the current block 90 degrees about y.
        Near(new Vector3(0, 90, 0), slot.GetCurrentBlock().transform.localEulerAngles);
        Run("wheel -1");
        Assert.Equal("Sheep(Clone)", slot.GetCurrentBlock().name);
        Run("Mouse1", "look 90 0");
        Assert.Null(slot.GetCurrentBlock());
        Assert.False(slot.highlight.activeSelf);
        Run("look 0 -30");
        Assert.True(Find("Sheep(Clone)", 2).activeSelf);
    }

    [Fact]
    public void BuildFreely()
    {
        // Four steps down put the ghost on the ground. Its z of 3.46 is where a view from height
        // 2, pitched 30 degrees down, meets y 0: 2 / tan 30° ≈ 3.46.
        Run("Mouse0", "look 0 -30", "KeypadMinus", "KeypadMinus", "KeypadMinus", "KeypadMinus", "R");
        GameObject placed = Find("Ball(Clone)", 2);
        Near(new Vector3(0, 0, 3.46f), placed.transform.position);
        Run("Mouse0", "wait 0");
        // After the click and one frame, the placed ball is on the Default layer, and a new ghost
        // on layer 2 keeps the 90 degree turn.
        Assert.Equal(0, placed.layer);
        Near(new Vector3(0, 90, 0), Find("Ball(Clone)", 2).transform.localEulerAngles);
        Run("Mouse1");
        // This relies on the engine's equality, which treats a destroyed object as null.
        Assert.True(placed == null);
    }

    [Fact]
    public void GhostHidesOutOfReachAndKeypadSetsItsHeight()
    {
        Run("Mouse0", "look 0 -30", "KeypadPlus");
        GameObject ghost = Find("Ball(Clone)", 2);
        // One step up from the default height puts the ghost at y 1.25.
        Assert.Equal(1.25f, ghost.transform.position.y, 3);
        Run("KeypadMinus", "KeypadMinus", "look 0 40", "Mouse0");
        Assert.False(ghost.activeSelf);
        // Clicking while the ghost is hidden out of reach adds no block.
        Assert.Single(GameObject.FindGameObjectsWithTag("Blocks"));
    }

    [Fact]
    public void RunAndStop()
    {
        PlaceBall(1);
        GameObject view = _player.GetComponent<Inventory>().view.gameObject;
        GameObject sheep = Find("Sheep(Clone)");
        Run("Return", "Mouse1");
        // During a run, bodies are not kinematic, the inventory view is hidden, and Mouse1 does
        // not delete the sheep.
        Assert.False(sheep.GetComponent<Rigidbody>().isKinematic || view.activeSelf || sheep == null);
        Run("Return");
        Assert.True(sheep.GetComponent<Rigidbody>().isKinematic && view.activeSelf);
        Run("Return", "Backspace");
        // Backspace also ends a run and shows the view again.
        Assert.False(_player.GetComponent<SimulationTrigger>().isSimulating);
        Assert.True(view.activeSelf);
    }

    [Fact]
    public void Sheep()
    {
        PlaceBall(1);
        GameObject sheep = Find("Sheep(Clone)");
        Run("Return", Touch("Sheep(Clone)"), "wait 1");
        Assert.Equal("Activated", Playing(sheep));
        // The first touch in a run activates the sheep and gives it a speed of 2 along z. The
        // second touch makes it explode, hides its first child and places the explosion at its z.
        Near(new Vector3(0, 0, 2), sheep.GetComponent<Rigidbody>().velocity);
        Run(Touch("Sheep(Clone)"), "wait 1");
        Assert.Equal("SheepBoom", Playing(sheep));
        Assert.False(sheep.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(sheep.transform.position.z, Find("Explosion(Clone)").transform.position.z, 0.1);
        Run("Return");
        Assert.True(sheep.transform.GetChild(0).gameObject.activeSelf);
        // Stopping the run puts the sheep back at (-2, 2, 6) and shows its child again.
        Near(new Vector3(-2, 2, 6), sheep.transform.position);
        string touch = Touch("Sheep(Clone)");
        Run("Return", touch, touch, "Return", "Return", "wait 1");
        Assert.True(sheep.transform.GetChild(0).gameObject.activeSelf);
        // A run started after an exploded one begins with the sheep unexploded and at rest.
        Near(Vector3.zero, sheep.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void TurnedBlockComesBackAfterARun()
    {
        PlaceBall(1);
        GameObject sheep = Find("Sheep(Clone)");
        Run("R", "Return", Touch("Sheep(Clone)"), "wait 1", "Return");
        Near(new Vector3(-2, 2, 6), sheep.transform.position);
        // Stopping restores both the position and the 90 degree turn applied by R.
        Near(new Vector3(0, 90, 0), sheep.transform.localEulerAngles);
    }

    [Fact]
    public void BlocksIgnoreUntaggedBodiesAndTouchesOutsideARun()
    {
        PlaceBall(1);
        Run("look 40 0", "wheel 1", "wheel 1");
        GameObject sheep = Find("Sheep(Clone)");
        GameObject button = Find("EndOfTheWorldButton(Clone)");
        Run(Touch("Sheep(Clone)"), Touch("EndOfTheWorldButton(Clone)"), "Return");
        Find("Ball(Clone)").tag = "Untagged";
        // Touches outside a run, or from an untagged ball, trigger nothing, so no sound plays
        // after half a second.
        Run(Touch("Sheep(Clone)"), Touch("EndOfTheWorldButton(Clone)"), "wait 0.5");
        Assert.Null(Playing(sheep) ?? Playing(button));
        Find("Ball(Clone)").tag = "Blocks";
        string touch = Touch("Sheep(Clone)");
        Run(touch, touch, "wait 1", touch, "wait 0.5");
        Assert.Equal("Activated", Playing(sheep));
        Near(new Vector3(0, 0, 2), sheep.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void Tunnel()
    {
        PlaceBall(2);
        GameObject ball = Find("Ball(Clone)");
        ball.tag = "Untagged";
        Run(Touch("Tunnel(Clone)", "stay 1"));
        ball.tag = "Blocks";
        Run(Touch("Tunnel(Clone)", "stay 1"));
        // Only a ball tagged Blocks is sent off at 10 along -x, and the ball plays no sound.
        Near(new Vector3(-10, 0, 0), ball.GetComponent<Rigidbody>().velocity);
        Assert.Null(Playing(ball));
    }

    [Fact]
    public void WindMill()
    {
        PlaceBall(3);
        Transform rotor = Find("WindMill(Clone)").transform.GetChild(0);
        float before = rotor.rotation.eulerAngles.z;
        Run("wait 0.5");
        // The rotor turns 45 degrees in half a second, compared to one decimal.
        Assert.Equal(before + 45, rotor.rotation.eulerAngles.z, 1);
    }

    [Fact]
    public void EndOfTheWorldButton()
    {
        Run("Mouse0", "look -20 0", "wheel 1", "Return");
        Run(Touch("EndOfTheWorldButton(Clone)"));
        GameObject button = Find("EndOfTheWorldButton(Clone)");
        Assert.Equal("FinalMusic", Playing(button));
        Assert.Null(Playing(_player));
        // Pressing the button starts its music, stops the player's audio and fires particles
        // within two seconds.
        Assert.True(Fired(2));
        Run("Return");
        Assert.Null(Playing(button));
        Run("Return");
        // After stopping and starting again, no particles fire for three seconds.
        Assert.False(Fired(3));
    }

    static bool Fired(float seconds)
    {
        bool fired = false;
        // Checks after each of seconds × 60 zero-length waits, for example 120 for Fired(2).
        for (int i = 0; i < seconds * 60; i++)
        {
            Run("wait 0");
            // The null check and the comparison with true count objects without a ParticleSystem
            // as not playing.
            fired |= Engine.Scene().Any(go => go.GetComponent<ParticleSystem>()?.isPlaying == true);
        }
        return fired;
    }

    [Fact]
    public void Piston()
    {
        PlaceBall(0);
        Run(Touch("Piston"));
        // The Piston belongs to the built scene rather than being a clone, and touching it
        // launches the ball upward at 15.
        Near(new Vector3(0, 15, 0), Find("Ball(Clone)").GetComponent<Rigidbody>().velocity);
        Assert.Equal("PistonAnim", Find("PistonHead").GetComponent<Animation>().played);
        Assert.Equal("_bounceSound", Playing(Find("Piston")));
    }

    [Fact]
    public void HitSound()
    {
        PlaceBall(0);
        Run(Touch("Piston"));
        Assert.Equal("_hitSound", Playing(Find("Ball(Clone)")));
    }
}
