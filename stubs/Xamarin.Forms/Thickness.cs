// Stand-in for Xamarin.Forms.Thickness (Xamarin.Forms): the four edge sizes of a margin, padding or corner.
using System;

namespace Xamarin.Forms
{
    [TypeConverter(typeof(ThicknessTypeConverter))]
    public struct Thickness : IEquatable<Thickness>
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public static implicit operator Thickness(double uniformSize) => new Thickness(uniformSize);

        public bool IsEmpty => Left == 0 && Top == 0 && Right == 0 && Bottom == 0;
        /// <summary>
        /// Compares with ==, so a Thickness holding NaN is unequal to itself; Xamarin.Forms
        /// compares fields with double.Equals, where NaN equals NaN.
        /// </summary>
        public bool Equals(Thickness other) => Left == other.Left && Top == other.Top && Right == other.Right && Bottom == other.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => HashCode.Combine(Left, Top, Right, Bottom);
        public static bool operator ==(Thickness a, Thickness b) => a.Equals(b);
        public static bool operator !=(Thickness a, Thickness b) => !a.Equals(b);

        public override string ToString() => $"{Left},{Top},{Right},{Bottom}";
    }
}
