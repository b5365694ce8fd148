// Stand-in for Unity's 3D physics queries (Physics.Raycast, Collider, BoxCollider, RaycastHit): a plain ray and box test.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        /// <summary>World-space box the ray test uses.</summary>
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>Axis-aligned: position + center * lossyScale, size * lossyScale; rotation is ignored.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 scaledSize = Vector3.Scale(size, scale);
                scaledSize = new Vector3(Mathf.Abs(scaledSize.x), Mathf.Abs(scaledSize.y), Mathf.Abs(scaledSize.z));
                return new Bounds(transform.position + Vector3.Scale(center, scale), scaledSize);
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Raycast(ray, out hitInfo, float.PositiveInfinity);
        }

        /// <summary>
        /// The nearest collider on an active object whose box the ray enters within maxDistance.
        /// A ray that starts inside a box does not hit it, as in Unity.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                float distance;
                if (HitBox(ray, collider.bounds, out distance) && distance <= best)
                {
                    best = distance;
                    found = true;
                    hitInfo = new RaycastHit { collider = collider };
                }
            }
            return found;
        }

        // Slab test: the entry distance along the ray into the box.
        private static bool HitBox(Ray ray, Bounds box, out float distance)
        {
            float tMin = 0f, tMax = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction, min = box.min, max = box.max;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-8f)
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis])
                        return false;
                    continue;
                }
                float t1 = (min[axis] - o[axis]) / d[axis];
                float t2 = (max[axis] - o[axis]) / d[axis];
                tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
                if (tMin > tMax)
                    return false;
            }
            bool inside = o.x > min.x && o.x < max.x && o.y > min.y && o.y < max.y && o.z > min.z && o.z < max.z;
            distance = tMin;
            return !inside;
        }
    }
}
