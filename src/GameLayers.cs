/*
 * Holds the bitmask of the TrackSlot layer, ready for use as a raycast layer mask.
 */
using UnityEngine;

internal static class GameLayers
{
    public static int TrackSlot = 1 << LayerMask.NameToLayer("TrackSlot");
}
