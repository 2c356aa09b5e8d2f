// A stand-in for the Unity engine, not the engine itself: layers, rays, colliders and bodies that
// move by their velocity, with no gravity and no collision response, written from the game's calls.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class LayerMask
    {
        static string[] _layers;

        /// <summary>The layer's index in ProjectSettings/TagManager.asset, or -1.</summary>
        public static int NameToLayer(string layerName)
        {
            // Layer names are read once from TagManager.asset next to the program and then cached,
            // so a missing file throws here; Unity holds the layer table itself.
            if (_layers == null)
            {
                string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
                _layers = File.ReadAllLines(path)
                    .SkipWhile(line => line.Trim() != "layers:").Skip(1)
                    .TakeWhile(line => line.TrimStart().StartsWith("-"))
                    .Select(line => line.Trim().TrimStart('-').Trim()).ToArray();
            }
            return Array.IndexOf(_layers, layerName);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray, out hitInfo, maxDistance, ~(1 << LayerMask.NameToLayer("Ignore Raycast")));
        }

        /// <summary>The nearest collider whose box the ray enters within the distance, on a layer of the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            // Every collider counts as its axis-aligned world box, so spheres and turned boxes are
            // hit by that box, not by their true shape as in Unity.
            foreach (Collider collider in Engine.Scene().Where(go => (layerMask & (1 << go.layer)) != 0).SelectMany(go => go._components).OfType<Collider>())
            {
                if (collider.bounds.IntersectRay(ray, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The box in world space that holds the collider, scaled by the transform.</summary>
        public abstract Bounds bounds { get; }

        internal Vector3 worldCenter => transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, center);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 scaled = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(worldCenter, new Vector3(Math.Abs(scaled.x), Math.Abs(scaled.y), Math.Abs(scaled.z)));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float diameter = 2 * radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
                return new Bounds(worldCenter, new Vector3(diameter, diameter, diameter));
            }
        }
    }

    public enum ForceMode
    {
        Force,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
            {
                return;
            }
            if (mode == ForceMode.Force)
            {
                // The velocity changes at once, scaled by deltaTime, where Unity applies forces
                // during its physics step.
                force *= Time.deltaTime;
            }
            velocity += mode == ForceMode.VelocityChange ? force : force / mass;
        }

        /// <summary>Pushes away from the point, weaker with distance, not at all beyond the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            if (away.magnitude <= explosionRadius)
            {
                AddForce(away.normalized * explosionForce * (1 - away.magnitude / explosionRadius));
            }
        }
    }
}
