// Stand-in for the Unity engine (UnityEngine): plain, deterministic, no rendering.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        // As Unity: directions are turned along the arc, lengths are interpolated linearly.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = t < 0f ? 0f : (t > 1f ? 1f : t);
            float la = a.magnitude;
            float lb = b.magnitude;
            if (la < 1e-6f || lb < 1e-6f)
            {
                return a + (b - a) * t;
            }
            Vector3 na = a / la;
            Vector3 nb = b / lb;
            double dot = Math.Max(-1.0, Math.Min(1.0, na.x * nb.x + na.y * nb.y + na.z * nb.z));
            double angle = Math.Acos(dot);
            Vector3 dir;
            float u = t;
            if (angle < 1e-5)
            {
                dir = na + (nb - na) * t;
            }
            else
            {
                if (Math.PI - angle < 1e-5)
                {
                    // opposite directions: turn about any axis perpendicular to a
                    Vector3 axis = Math.Abs(na.x) < 0.9f ? new Vector3(1f, 0f, 0f) : new Vector3(0f, 1f, 0f);
                    axis = axis - na * (axis.x * na.x + axis.y * na.y + axis.z * na.z);
                    nb = axis / axis.magnitude;
                    angle = Math.PI / 2;
                    u = t * 2f;
                }
                double s = Math.Sin(angle);
                float wa = (float)(Math.Sin((1 - u) * angle) / s);
                float wb = (float)(Math.Sin(u * angle) / s);
                dir = na * wa + nb * wb;
            }
            float m = dir.magnitude;
            if (m > 1e-6f)
            {
                dir = dir / m;
            }
            return dir * (la + (lb - la) * t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }
}
