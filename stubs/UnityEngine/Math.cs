// Stand-in for the Unity engine (not Unity's code): vectors, colours, matrices and the math helpers
// that src/ and player/ call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 one => new Vector2(1f, 1f);

        public static float Angle(Vector2 from, Vector2 to)
        {
            float denominator = (float) Math.Sqrt((from.x * from.x + from.y * from.y) * (to.x * to.x + to.y * to.y));
            if (denominator < 1e-15f) return 0f;
            float dot = Mathf.Clamp((from.x * to.x + from.y * to.y) / denominator, -1f, 1f);
            return (float) Math.Acos(dot) * Mathf.Rad2Deg;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color black => new Color(0f, 0f, 0f);
        public static Color white => new Color(1f, 1f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f);

        /// <summary>
        /// An index other than 0, 1 or 2 reads or writes alpha in this stub, whereas Unity's Color
        /// indexer throws for any index outside 0 to 3.
        /// </summary>
        public float this[int index]
        {
            get => index == 0 ? r : index == 1 ? g : index == 2 ? b : a;
            set
            {
                if (index == 0) r = value;
                else if (index == 1) g = value;
                else if (index == 2) b = value;
                else a = value;
            }
        }

        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }

        public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);
        /// <summary>
        /// Compares the four channels exactly, whereas Unity's Color == is approximate, so colours
        /// that differ only by rounding error are unequal here but equal in Unity.
        /// </summary>
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && c == this;
        public override int GetHashCode() => (r, g, b, a).GetHashCode();
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }
    }

    public struct Matrix4x4
    {
        /// <summary>
        /// The cells live in an array made on first access, so copies of a matrix taken after that
        /// share and write through the same array, whereas Unity's Matrix4x4 is copied by value.
        /// </summary>
        private float[] cells;

        private float[] Cells => cells ?? (cells = new float[16]);

        public float this[int row, int column]
        {
            get => Cells[row * 4 + column];
            set => Cells[row * 4 + column] = value;
        }

        public static Matrix4x4 Scale(Vector3 v)
        {
            var m = new Matrix4x4();
            m[0, 0] = v.x; m[1, 1] = v.y; m[2, 2] = v.z; m[3, 3] = 1f;
            return m;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var m = new Matrix4x4();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++) sum += a[i, k] * b[k, j];
                    m[i, j] = sum;
                }
            return m;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float) (Math.PI / 180.0);
        public const float Rad2Deg = (float) (180.0 / Math.PI);

        public static float Sin(float f) => (float) Math.Sin(f);
        public static float Cos(float f) => (float) Math.Cos(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sqrt(float f) => (float) Math.Sqrt(f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static int RoundToInt(float f) => (int) Math.Round(f, MidpointRounding.ToEven);
        public static int FloorToInt(float f) => (int) Math.Floor(f);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        /// <summary>
        /// Backed by System.Random, so a seed gives a different sequence from the one Unity's
        /// generator gives for that seed.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>A number in [0, 1].</summary>
        public static float value => (float) random.NextDouble();
    }
}
