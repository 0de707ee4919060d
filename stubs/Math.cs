// Plain stand-in of Unity for running the game's scripts here: vectors, rotations, colours and numbers.
using System;
using System.Globalization;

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

        public static Vector3 forward => new Vector3(0f, 0f, 1f);
        public static Vector3 back => new Vector3(0f, 0f, -1f);
        public static Vector3 left => new Vector3(-1f, 0f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);

        /// <summary>
        /// Unlike Unity, which throws for an index outside 0 to 2, any other index gives z.
        /// </summary>
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    // a rotation kept as its Euler angles
    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    /// <summary>
    /// This colour has no alpha, unlike Unity's Color.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color red => new Color(1f, 0f, 0f);
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;

        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Clamp(value, min, max);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // max exclusive
        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextSingle stays below 1, so unlike Unity, maxInclusive itself is never returned.
            return minInclusive + (maxInclusive - minInclusive) * random.NextSingle();
        }
    }
}
