// Stand-in for Xamarin.Forms (not served here): Color (RGBA in 0..1, hex parsing, named colors).
using System;
using System.Globalization;

namespace Xamarin.Forms
{
    /// <summary>
    /// Color here is four components clamped to 0..1 plus a Default marker, with hex parsing and a
    /// few named colors; it has no hue, saturation or luminosity as the library's Color has.
    /// </summary>
    [TypeConverter(typeof(ColorTypeConverter))]
    public struct Color : IEquatable<Color>
    {
        readonly bool _isDefault;

        public Color(double r, double g, double b, double a)
        {
            R = Clamp(r);
            G = Clamp(g);
            B = Clamp(b);
            A = Clamp(a);
            _isDefault = false;
        }

        Color(bool isDefault)
        {
            R = G = B = A = -1;
            _isDefault = isDefault;
        }

        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }

        public static Color Default => new Color(true);

        public static Color FromRgb(double r, double g, double b) => new Color(r, g, b, 1);
        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromRgba(double r, double g, double b, double a) => new Color(r, g, b, a);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);

        public static Color FromHex(string hex)
        {
            if (hex == null || hex.Length < 3)
                return Default;
            hex = hex.Trim();
            int start = hex[0] == '#' ? 1 : 0;
            string h = hex.Substring(start);
            int Digit(int i) => int.Parse(h[i].ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int Pair(int i) => int.Parse(h.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            switch (h.Length)
            {
                case 3:
                    return FromRgb(Digit(0) * 17, Digit(1) * 17, Digit(2) * 17);
                case 4:
                    return FromRgba(Digit(1) * 17, Digit(2) * 17, Digit(3) * 17, Digit(0) * 17);
                case 6:
                    return FromRgb(Pair(0), Pair(2), Pair(4));
                case 8:
                    return FromRgba(Pair(2), Pair(4), Pair(6), Pair(0));
                default:
                    return Default;
            }
        }

        public string ToHex()
        {
            int ToByte(double v) => (int)Math.Round(v * 255);
            return $"#{ToByte(A):X2}{ToByte(R):X2}{ToByte(G):X2}{ToByte(B):X2}";
        }

        public bool Equals(Color other) => _isDefault == other._isDefault && (_isDefault || (R == other.R && G == other.G && B == other.B && A == other.A));
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(R, G, B, A, _isDefault);
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        /// <summary>
        /// The library's ToString lists every component; this one gives the #AARRGGBB hex text, or
        /// a fixed Default text.
        /// </summary>
        public override string ToString() => _isDefault ? "[Color: Default]" : ToHex();

        public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Red = FromRgb(255, 0, 0);
        public static readonly Color Blue = FromRgb(0, 0, 255);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color LightGray = FromRgb(211, 211, 211);
        public static readonly Color Pink = FromRgb(255, 192, 203);
    }
}
