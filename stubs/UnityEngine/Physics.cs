// Stand-in for the Unity engine: raycasts against sphere and box colliders, with layer masks.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, whereas Unity reads them from the project's tag
        /// and layer settings, so NameToLayer and GetMask know only these entries.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "VRButton", "Player" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(names, name) is int i && i >= 0 && name != "" ? i : -1;
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
        public static int GetMask(params string[] layers) => layers.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    /// <summary>
    /// The base Cast always reports a miss, so only the sphere and box colliders below can ever be
    /// hit by Raycast.
    /// </summary>
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>Distance along the ray to the surface, or -1 (a ray that starts inside misses).</summary>
        internal virtual float Cast(Ray ray) => -1;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override float Cast(Ray ray)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float c = oc.sqrMagnitude - r * r;
            if (c <= 0) return -1;
            float b = Vector3.Dot(oc, ray.direction), disc = b * b - c;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : -1;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override float Cast(Ray ray)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 p = transform.InverseTransformPoint(ray.origin + ray.direction) - center;
            Vector3 d = p - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float h = size[i] / 2;
                if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < -h || o[i] > h) return -1; continue; }
                float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < tmin || tmin <= 0) return -1;
            // d is one world unit along the ray mapped into local space, so tmin is in world units.
            return tmin;
        }
    }


    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float max) => Raycast(ray.origin, ray.direction, out hit, max, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float max, int mask) => Raycast(ray.origin, ray.direction, out hit, max, mask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float max) => Raycast(origin, direction, out hit, max, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float max) => Raycast(origin, direction, out _, max, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float max, int mask)
        {
            hit = default;
            var ray = new Ray(origin, direction);
            float best = max;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (mask & 1 << go.layer) == 0) continue;
                foreach (Collider c in go.components.OfType<Collider>())
                {
                    if (!c.enabled) continue;
                    float t = c.Cast(ray);
                    if (t >= 0 && t <= best) { best = t; hit = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t }; }
                }
            }
            return hit.collider != null;
        }
    }
}
