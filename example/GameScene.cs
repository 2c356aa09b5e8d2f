/*
 * Resets the engine, then builds the whole play area: a floor, three track slots with hidden
 * highlights, a piston, two confetti emitters, five block templates tagged Blocks plus an untagged
 * explosion template, an inventory view with its camera, and the player, which it returns. The
 * templates stay out of the scene, and the player's inventory slots hold them in a fixed order.
 * Every sound field gets an empty clip through Clips, which finds the field by name with
 * reflection. The player's scripts are added while it is inactive, and the final activation is
 * what wakes them.
 */
using System.Reflection;
using ActivableBlck;
using UnityEngine;

/// <summary>
/// Builds in code the scene that a scene file would hold. Sounds are empty clips named after the
/// field that they fill, and there is no art.
/// </summary>
public static class GameScene
{
    /// <summary>Makes a new scene and returns the player.</summary>
    public static GameObject Build()
    {
        // Reset empties Engine.Created, so the floor made next gets id 0 in the list that show
        // prints; it also clears timers, the clock and the cursor state.
        Engine.Reset();

        GameObject floor = new GameObject("Floor");
        // The floor's box is 1 high and centred at y = -0.5, so its top face lies at y = 0.
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);

        for (int i = 0; i < 3; i++)
        {
            GameObject slotObject = new GameObject("Slot" + i);
            slotObject.layer = LayerMask.NameToLayer("TrackSlot");
            // For i = 0, 1 and 2 this gives x = -2, 0 and 2; each slot is 1.8 wide, so
            // neighbouring slots are 0.2 apart.
            slotObject.transform.position = new Vector3(2 * i - 2, 2, 6);
            slotObject.AddComponent<BoxCollider>().size = new Vector3(1.8f, 1, 1);
            GameObject highlight = Child("Highlight", slotObject);
            // The highlight starts hidden; Slot.OnSelect and OnDeselect switch it on and off.
            highlight.SetActive(false);
            slotObject.AddComponent<Slot>().highlight = highlight;
        }

        GameObject piston = new GameObject("Piston");
        piston.transform.position = new Vector3(4, 0.25f, 4);
        piston.AddComponent<BoxCollider>().isTrigger = true;
        piston.AddComponent<AudioSource>();
        // The Animation sits on the head child, so show reports played animations on PistonHead,
        // not on Piston.
        Child("PistonHead", piston).AddComponent<Animation>();
        // Clips also searches non-public fields, so a field such as _bounceSound does not need to
        // be public.
        Clips(piston.AddComponent<Piston>(), "_bounceSound");

        for (int i = 0; i < 2; i++)
        {
            GameObject emitter = new GameObject("Confetti" + i);
            emitter.transform.position = new Vector3(10 * i - 5, 5, 10);
            emitter.AddComponent<ParticleSystem>();
            emitter.AddComponent<ConfettiFinale>();
        }

        // Components added to a template are never woken, because Engine.Wake skips objects that
        // are out of the scene. Each Instantiate makes fresh components, copies their public and
        // serialized fields, and then wakes them.
        GameObject ball = Prefab("Ball");
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<SphereCollider>();
        ball.AddComponent<AudioSource>();
        Clips(ball.AddComponent<HitSoundDetector>(), "_hitSound");

        GameObject sheep = Prefab("Sheep");
        sheep.AddComponent<Rigidbody>().isKinematic = true;
        SphereCollider sheepTrigger = sheep.AddComponent<SphereCollider>();
        sheepTrigger.isTrigger = true;
        sheepTrigger.radius = 0.6f;
        sheep.AddComponent<AudioSource>();
        Child("Body", sheep).AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 1);
        // The explosion is a template but is not tagged Blocks. Cloning a sheep keeps this same
        // reference, because the explosion lies outside the sheep's hierarchy.
        GameObject explosion = Engine.Template("Explosion");
        explosion.AddComponent<ParticleSystem>();
        BlockSheep blockSheep = sheep.AddComponent<BlockSheep>();
        // Activated is an array of clips, which Clips cannot fill, so it is set by hand.
        blockSheep.Activated = new AudioClip[] { new AudioClip { name = "Activated" } };
        Clips(blockSheep, "SheepBoom");
        blockSheep.Explosion_ParticleEffect = explosion;

        GameObject tunnel = Prefab("Tunnel");
        BoxCollider tunnelTrigger = tunnel.AddComponent<BoxCollider>();
        tunnelTrigger.isTrigger = true;
        tunnelTrigger.size = new Vector3(1, 1, 2);
        tunnel.AddComponent<BlockTunnel>();

        GameObject windMill = Prefab("WindMill");
        windMill.AddComponent<BoxCollider>();
        Child("Rotor", windMill).AddComponent<RotateOnSelf>();
        windMill.AddComponent<BlockWindMill>().SpeedRotation = 90;

        GameObject button = Prefab("EndOfTheWorldButton");
        button.AddComponent<SphereCollider>().isTrigger = true;
        button.AddComponent<AudioSource>();
        Clips(button.AddComponent<EndOfTheWorldButton>(), "FinalMusic");

        GameObject view = new GameObject("InventoryView");
        view.transform.position = new Vector3(0, -100, 0);
        InventoryView inventoryView = view.AddComponent<InventoryView>();
        inventoryView._camera = Child("InventoryCamera", view).AddComponent<Camera>();

        // The player is built inactive, so that its scripts wake with their fields set, as a
        // scene file loads them.
        GameObject player = new GameObject("Player");
        player.SetActive(false);
        player.transform.position = new Vector3(0, 2, 0);
        player.AddComponent<AudioSource>();
        player.AddComponent<FreeCamera>();
        player.AddComponent<MouseLock>();
        Inventory inventory = player.AddComponent<Inventory>();
        inventory.view = inventoryView;
        Clips(inventory, "nextSound", "prevSound");
        // The slots hold the five templates in this order, not scene objects.
        inventory.inventory = new InventorySlot[]
        {
            new InventorySlot { prefab = ball },
            new InventorySlot { prefab = sheep },
            new InventorySlot { prefab = tunnel },
            new InventorySlot { prefab = windMill },
            new InventorySlot { prefab = button }
        };
        Clips(player.AddComponent<SimulationTrigger>(), "playSound", "stopSound");
        Clips(player.AddComponent<PlayerInteraction>(), "placeSound", "removeSound", "rotateSound");
        // Activation makes Engine.Wake send Awake once to each player script, after all their
        // fields are set.
        player.SetActive(true);
        return player;
    }

    static GameObject Prefab(string name)
    {
        GameObject prefab = Engine.Template(name);
        // Copy carries the tag over, so every clone is tagged as well, and Util.GetTagInParent can
        // then reach the block from any of its children.
        prefab.tag = "Blocks";
        return prefab;
    }

    static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        // The child starts at the local origin, and setting parent keeps local values, so the
        // child sits at its parent's position.
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>Fills each clip field, public or serialized, with an empty clip of its name.</summary>
    static void Clips(object script, params string[] fields)
    {
        foreach (string field in fields)
        {
            // A name that matches no field makes GetField return null and SetValue throw. A
            // private field declared in a base class is not found by this lookup either.
            script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(script, new AudioClip { name = field });
        }
    }
}
