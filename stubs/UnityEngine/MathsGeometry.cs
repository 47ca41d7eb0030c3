// Stand-in for the engine (Unity): Rect, Bounds, Plane and GeometryUtility (frustum culling for an orthographic camera looking along +z), computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// A 2D rectangle given by its corner (x, y) with the smallest coordinates, its width and height.
    /// </summary>
    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 position => new Vector2(x, y);
        public Vector2 size => new Vector2(width, height);
        public Vector2 center => new Vector2(x + width * 0.5f, y + height * 0.5f);

        /// <summary>
        /// True when point lies inside, the lower edges included and the upper edges not.
        /// </summary>
        public bool Contains(Vector2 point) =>
            point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture,
            "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }

    /// <summary>
    /// An axis-aligned box given by its centre and extents (half its size).
    /// </summary>
    public struct Bounds
    {
        public Vector3 center { get; set; }
        public Vector3 extents { get; set; }

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size
        {
            get => extents * 2f;
            set => extents = value * 0.5f;
        }

        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        /// <summary>
        /// True when point lies inside the box or on its surface.
        /// </summary>
        public bool Contains(Vector3 point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        /// <summary>
        /// Grows the box to hold point.
        /// </summary>
        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = Vector3.Min(min, point);
            Vector3 hi = Vector3.Max(max, point);
            center = (lo + hi) * 0.5f;
            extents = (hi - lo) * 0.5f;
        }

        public override string ToString() => "Center: " + center + ", Extents: " + extents;
    }

    /// <summary>
    /// A plane: the points p with Dot(normal, p) + distance == 0; the normal side is positive.
    /// </summary>
    public struct Plane
    {
        public Vector3 normal { get; set; }
        public float distance { get; set; }

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        /// <summary>
        /// Signed distance of point from the plane, positive on the normal side.
        /// </summary>
        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
    }

    /// <summary>
    /// Camera frustum tests, for orthographic cameras looking along +z (the only kind the game uses).
    /// </summary>
    public static class GeometryUtility
    {
        /// <summary>
        /// The six planes bounding what camera sees, normals pointing inwards, in the order
        /// left, right, bottom, top, near, far.
        /// </summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Vector3 p = camera.transform.position;
            float halfH = camera.orthographicSize;
            float halfW = halfH * camera.aspect;
            return new[]
            {
                new Plane(Vector3.right, new Vector3(p.x - halfW, p.y, p.z)),
                new Plane(Vector3.left, new Vector3(p.x + halfW, p.y, p.z)),
                new Plane(Vector3.up, new Vector3(p.x, p.y - halfH, p.z)),
                new Plane(Vector3.down, new Vector3(p.x, p.y + halfH, p.z)),
                new Plane(Vector3.forward, new Vector3(p.x, p.y, p.z + camera.nearClipPlane)),
                new Plane(Vector3.back, new Vector3(p.x, p.y, p.z + camera.farClipPlane)),
            };
        }

        /// <summary>
        /// True when the box is at least partly on the inner side of every plane.
        /// </summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center;
            Vector3 e = bounds.extents;
            foreach (Plane plane in planes)
            {
                Vector3 n = plane.normal;
                // The box corner furthest along the normal decides.
                float reach = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
                if (plane.GetDistanceToPoint(c) + reach < 0f)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
