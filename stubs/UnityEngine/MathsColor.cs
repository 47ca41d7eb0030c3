// Stand-in for the engine (Unity): Color and Gradient (with its colour and alpha keys), computed for real.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// An RGBA colour with float components, normally in [0,1].
    /// </summary>
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b)
            : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        /// <summary>
        /// Interpolates every component from a to b, t clamped to [0,1].
        /// </summary>
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(
                a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>
        /// The opaque colour of hue h, saturation s and value v (each in [0,1]).
        /// </summary>
        public static Color HSVToRGB(float h, float s, float v)
        {
            if (s <= 0f)
            {
                return new Color(v, v, v);
            }
            float h6 = (h - (float)Math.Floor(h)) * 6f;
            int sector = (int)Math.Floor(h6) % 6;
            float f = h6 - (float)Math.Floor(h6);
            float p = v * (1f - s);
            float q = v * (1f - s * f);
            float t = v * (1f - s * (1f - f));
            switch (sector)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }

        public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
        public static Color operator -(Color x, Color y) => new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
        public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
        public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
        public static Color operator *(float d, Color x) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
        public static Color operator /(Color x, float d) => new Color(x.r / d, x.g / d, x.b / d, x.a / d);

        /// <summary>
        /// True when the two colours differ by less than 1e-5 (as 4D points).
        /// </summary>
        public static bool operator ==(Color x, Color y)
        {
            float dr = x.r - y.r;
            float dg = x.g - y.g;
            float db = x.b - y.b;
            float da = x.a - y.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-10f;
        }

        public static bool operator !=(Color x, Color y) => !(x == y);

        public bool Equals(Color other) =>
            r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);

        public override bool Equals(object obj) => obj is Color other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    /// <summary>
    /// A colour at a time (in [0,1]) along a <see cref="Gradient"/>.
    /// </summary>
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    /// <summary>
    /// An alpha at a time (in [0,1]) along a <see cref="Gradient"/>.
    /// </summary>
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    /// <summary>
    /// A colour ramp: colour keys and alpha keys, blended linearly between neighbouring keys.
    /// A new gradient runs from white to white, opaque.
    /// </summary>
    public class Gradient
    {
        GradientColorKey[] _colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        /// <summary>
        /// Replaces both key sets; the keys are kept sorted by time.
        /// </summary>
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            _colorKeys = (GradientColorKey[])colorKeys.Clone();
            _alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort(_colorKeys, (p, q) => p.time.CompareTo(q.time));
            Array.Sort(_alphaKeys, (p, q) => p.time.CompareTo(q.time));
        }

        /// <summary>
        /// The colour at time t: before the first key its colour, after the last key its colour,
        /// between two keys the linear blend of theirs; alpha likewise from the alpha keys.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (_colorKeys.Length > 0)
            {
                int i = Upper(_colorKeys.Length, k => _colorKeys[k].time, time);
                if (i == 0)
                {
                    c = _colorKeys[0].color;
                }
                else if (i == _colorKeys.Length)
                {
                    c = _colorKeys[i - 1].color;
                }
                else
                {
                    GradientColorKey lo = _colorKeys[i - 1];
                    GradientColorKey hi = _colorKeys[i];
                    c = Color.Lerp(lo.color, hi.color, Mathf.InverseLerp(lo.time, hi.time, time));
                }
            }
            float alpha = 1f;
            if (_alphaKeys.Length > 0)
            {
                int i = Upper(_alphaKeys.Length, k => _alphaKeys[k].time, time);
                if (i == 0)
                {
                    alpha = _alphaKeys[0].alpha;
                }
                else if (i == _alphaKeys.Length)
                {
                    alpha = _alphaKeys[i - 1].alpha;
                }
                else
                {
                    GradientAlphaKey lo = _alphaKeys[i - 1];
                    GradientAlphaKey hi = _alphaKeys[i];
                    alpha = Mathf.Lerp(lo.alpha, hi.alpha, Mathf.InverseLerp(lo.time, hi.time, time));
                }
            }
            c.a = alpha;
            return c;
        }

        /// <summary>
        /// Index of the first key whose time is greater than t (count when none is).
        /// </summary>
        static int Upper(int count, Func<int, float> timeAt, float t)
        {
            int i = 0;
            while (i < count && timeAt(i) <= t)
            {
                i++;
            }
            return i;
        }
    }
}
