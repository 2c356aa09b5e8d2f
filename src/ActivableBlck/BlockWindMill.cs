/*
 * In Awake, copies this block's SpeedRotation onto the first RotateOnSelf found on the object or
 * its children.
 */
using UnityEngine;

namespace ActivableBlck
{
    public class BlockWindMill : Block
    {

        public float SpeedRotation;

        private RotateOnSelf _rotate;

        private void Awake()
        {
            _rotate = GetComponentInChildren<RotateOnSelf>();

            _rotate.SpeedRotation = SpeedRotation;
            
        }

    }
}
