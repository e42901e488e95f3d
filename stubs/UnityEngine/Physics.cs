// Stand-in for Unity's colliders, UnityEngine.Physics, RaycastHit and LayerMask (engine stand-in): rays tested against collider boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // World-space axis-aligned box (rotation is ignored).
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal Vector3 WorldScale()
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, WorldScale()));
    }

    public class SphereCollider : Collider
    {
        // Unity's default sphere: radius 0.5 around the object's position.
        public override Bounds bounds
        {
            get
            {
                Vector3 s = WorldScale();
                float d = MathF.Max(s.x, MathF.Max(s.y, s.z));
                return new Bounds(transform.position, new Vector3(d, d, d));
            }
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = WorldScale();
                float r = radius * MathF.Max(s.x, s.z);
                return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, MathF.Max(height * s.y, 2f * r), 2f * r));
            }
        }
    }

    /// <summary>
    /// Unity's RaycastHit also reports distance, normal and transform, among other values; this one
    /// carries only the hit point and the collider.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);

        // The nearest enabled collider of an active object in the layer mask whose box the ray crosses.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = default;
            float best = distance;
            bool found = false;
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                var c = (Collider)o;
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (!c.bounds.IntersectRay(ray, out float d) || d > best) continue;
                best = d;
                found = true;
                hitInfo = new RaycastHit { point = ray.GetPoint(d), collider = c };
            }
            return found;
        }
    }

    // The project's layers: Unity's built-in ones and the game's (its UI cameras draw layer 10, its ground is layer 9).
    public struct LayerMask
    {
        private static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4,
            ["Character"] = 8, ["Ground"] = 9, ["UI"] = 10, ["Monster"] = 11, ["2D Effect 1"] = 12,
        };

        public static int NameToLayer(string layerName) =>
            layerName != null && s_layers.TryGetValue(layerName, out int l) ? l : -1;
    }
}
