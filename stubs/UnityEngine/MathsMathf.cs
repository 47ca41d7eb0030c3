// Stand-in for the engine (Unity): Mathf (float maths helpers and 2D Perlin noise) and Random (one seeded System.Random), computed for real.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Float maths helpers.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Exp(float power) => (float)Math.Exp(power);
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        /// <summary>
        /// 1 for zero and positive values, -1 for negative ones.
        /// </summary>
        public static float Sign(float f) => f >= 0f ? 1f : -1f;

        /// <summary>
        /// Rounds to the nearest whole number, halves to the even one.
        /// </summary>
        public static float Round(float f) => (float)Math.Round(f);
        public static float Floor(float f) => (float)Math.Floor(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        /// <summary>
        /// a + (b - a) * t, t clamped to [0,1].
        /// </summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        /// <summary>
        /// Where value lies between a and b as a fraction clamped to [0,1]; 0 when a equals b.
        /// </summary>
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;

        /// <summary>
        /// Moves current towards target by at most maxDelta, never past it.
        /// </summary>
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            if (Math.Abs(target - current) <= maxDelta)
            {
                return target;
            }
            return current + Sign(target - current) * maxDelta;
        }

        /// <summary>
        /// Interpolates from → to with an ease-in/ease-out curve, t clamped to [0,1].
        /// </summary>
        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = t * t * (3f - 2f * t);
            return from + (to - from) * t;
        }

        /// <summary>
        /// t wrapped into [0, length).
        /// </summary>
        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);

        /// <summary>
        /// t bounced back and forth between 0 and length.
        /// </summary>
        public static float PingPong(float t, float length)
        {
            t = Repeat(t, length * 2f);
            return length - Math.Abs(t - length);
        }

        static readonly int[] Perm = BuildPermutation();

        /// <summary>
        /// A fixed shuffle of 0..255 (a small xorshift generator, fixed seed), stored twice over.
        /// </summary>
        static int[] BuildPermutation()
        {
            int[] p = new int[256];
            for (int i = 0; i < 256; i++)
            {
                p[i] = i;
            }
            uint s = 0x9E3779B9u;
            for (int i = 255; i > 0; i--)
            {
                s ^= s << 13;
                s ^= s >> 17;
                s ^= s << 5;
                int j = (int)(s % (uint)(i + 1));
                (p[i], p[j]) = (p[j], p[i]);
            }
            int[] doubled = new int[512];
            for (int i = 0; i < 512; i++)
            {
                doubled[i] = p[i & 255];
            }
            return doubled;
        }

        /// <summary>
        /// The dot product of the lattice point's gradient (one of 8 unit directions) with (dx, dy).
        /// </summary>
        static float Grad(int hash, float dx, float dy)
        {
            const float d = 0.70710678f;
            switch (hash & 7)
            {
                case 0: return dx;
                case 1: return (dx + dy) * d;
                case 2: return dy;
                case 3: return (dy - dx) * d;
                case 4: return -dx;
                case 5: return (-dx - dy) * d;
                case 6: return -dy;
                default: return (dx - dy) * d;
            }
        }

        static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

        /// <summary>
        /// Smooth 2D gradient noise in [0,1]: continuous in x and y, repeating every 256 units,
        /// 0.5 at every whole-number point.
        /// </summary>
        public static float PerlinNoise(float x, float y)
        {
            double fx = Math.Floor(x);
            double fy = Math.Floor(y);
            int xi = (int)((long)fx & 255);
            int yi = (int)((long)fy & 255);
            float dx = (float)(x - fx);
            float dy = (float)(y - fy);
            float u = Fade(dx);
            float v = Fade(dy);
            int a = Perm[xi] + yi;
            int b = Perm[xi + 1] + yi;
            float n00 = Grad(Perm[a], dx, dy);
            float n10 = Grad(Perm[b], dx - 1f, dy);
            float n01 = Grad(Perm[a + 1], dx, dy - 1f);
            float n11 = Grad(Perm[b + 1], dx - 1f, dy - 1f);
            float nx0 = n00 + (n10 - n00) * u;
            float nx1 = n01 + (n11 - n01) * u;
            float n = nx0 + (nx1 - nx0) * v;
            // With unit gradients n lies within ±√½; scale it onto [0,1].
            return Clamp01(0.5f + n * 0.70710678f);
        }
    }

    /// <summary>
    /// The engine's shared random source, backed by one System.Random.
    /// </summary>
    public static class Random
    {
        static System.Random _rng = new System.Random();

        /// <summary>
        /// Restarts the sequence from seed.
        /// </summary>
        public static void InitState(int seed)
        {
            _rng = new System.Random(seed);
        }

        /// <summary>
        /// A random float in [0,1], both ends included.
        /// </summary>
        public static float value => _rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        /// <summary>
        /// A random float in [min, max], both ends included.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * value;

        /// <summary>
        /// A random int in [min, max): the top is excluded; min when the two are equal. With max below
        /// min the result lies in (max, min].
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return _rng.Next(min, max);
            }
            if (min == max)
            {
                return min;
            }
            return _rng.Next(max + 1, min + 1);
        }

        /// <summary>
        /// A random point inside (or on) the sphere of radius 1.
        /// </summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        /// <summary>
        /// An opaque colour of random hue, saturation and value, each drawn from its range.
        /// </summary>
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax,
            float valueMin, float valueMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            return Color.HSVToRGB(h, s, v);
        }
    }
}
