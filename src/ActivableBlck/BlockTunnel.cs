/*
 * Pushes every rigidbody tagged Blocks that stays inside this trigger along the block's negative
 * right axis on each physics step. Play and Stop do nothing, so the push does not depend on the
 * simulation state.
 */
using UnityEngine;

namespace ActivableBlck
{
    [RequireComponent(typeof(BoxCollider))]
    public class BlockTunnel : Block
    {
        public float Force = 10;

        private BoxCollider _boxCollider;


        private void Awake()
        {
        }

        public override void Play()
        {
            
        }

        public override void Stop()
        {
            
        }

        private void OnTriggerStay(Collider other)
        {
            if(other.tag != "Blocks") { return; }

            Rigidbody rb = other.attachedRigidbody;

            rb.AddForce(-gameObject.transform.right * Force, ForceMode.Force);
        }
    }
}
