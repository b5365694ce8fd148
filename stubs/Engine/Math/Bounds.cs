// Stand-in for Unity's UnityEngine.Bounds and BoundsInt (the engine is not rebuilt here): plain axis-aligned boxes.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Bounds : IEquatable<Bounds>
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents
        {
            get { return size * 0.5f; }
            set { size = value * 2f; }
        }

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Equals(Bounds other) { return center.Equals(other.center) && size.Equals(other.size); }
        public override bool Equals(object other) { return other is Bounds && Equals((Bounds)other); }
        public override int GetHashCode() { return HashCode.Combine(center, size); }

        public override string ToString()
        {
            Vector3 e = extents;
            return string.Format(CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", center, e);
        }
    }

    public struct BoundsInt : IEquatable<BoundsInt>
    {
        public Vector3Int position;
        public Vector3Int size;

        public BoundsInt(Vector3Int position, Vector3Int size)
        {
            this.position = position;
            this.size = size;
        }

        public Vector3 center { get { return new Vector3(position.x + size.x / 2f, position.y + size.y / 2f, position.z + size.z / 2f); } }

        public bool Equals(BoundsInt other) { return position == other.position && size == other.size; }
        public override bool Equals(object other) { return other is BoundsInt && Equals((BoundsInt)other); }
        public override int GetHashCode() { return HashCode.Combine(position, size); }
        public override string ToString() { return string.Format("Position: {0}, Size: {1}", position, size); }
    }
}
