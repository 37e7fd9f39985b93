// Stand-in for Xamarin.Forms (not served here): small value types and enums (GridLength, LayoutOptions, Point, Size, Rectangle, CornerRadius, alignments...).
using System;
using System.Globalization;

namespace Xamarin.Forms
{
    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto,
    }

    [TypeConverter(typeof(GridLengthTypeConverter))]
    public struct GridLength : IEquatable<GridLength>
    {
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            if (value < 0 || double.IsNaN(value))
                throw new ArgumentException("value is less than 0 or is not a number", nameof(value));
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
        public bool Equals(GridLength other) => Value == other.Value && GridUnitType == other.GridUnitType;
        public override bool Equals(object obj) => obj is GridLength g && Equals(g);
        public override int GetHashCode() => HashCode.Combine(Value, GridUnitType);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}.{1}", Value, GridUnitType);
    }

    public enum LayoutAlignment
    {
        Start = 0,
        Center = 1,
        End = 2,
        Fill = 3,
    }

    [TypeConverter(typeof(LayoutOptionsConverter))]
    public struct LayoutOptions : IEquatable<LayoutOptions>
    {
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);

        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        public bool Equals(LayoutOptions other) => Alignment == other.Alignment && Expands == other.Expands;
        public override bool Equals(object obj) => obj is LayoutOptions o && Equals(o);
        public override int GetHashCode() => HashCode.Combine(Alignment, Expands);
        public override string ToString() => Alignment + (Expands ? "AndExpand" : "");
    }

    public struct Point : IEquatable<Point>
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public static Point Zero => new Point();
        public bool Equals(Point other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is Point p && Equals(p);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X={0} Y={1}}}", X, Y);
    }

    public struct Size : IEquatable<Size>
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
        public static readonly Size Zero = new Size();
        public bool Equals(Size other) => Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => obj is Size s && Equals(s);
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{Width={0} Height={1}}}", Width, Height);
    }

    public struct SizeRequest
    {
        public SizeRequest(Size request, Size minimum)
        {
            Request = request;
            Minimum = minimum;
        }

        public SizeRequest(Size request) : this(request, request)
        {
        }

        public Size Request { get; set; }
        public Size Minimum { get; set; }
        public override string ToString() => $"{{Request={Request} Minimum={Minimum}}}";
    }

    [TypeConverter(typeof(BoundsTypeConverter))]
    public struct Rectangle : IEquatable<Rectangle>
    {
        public Rectangle(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool Equals(Rectangle other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => obj is Rectangle r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X={0} Y={1} Width={2} Height={3}}}", X, Y, Width, Height);
    }

    [TypeConverter(typeof(TextAlignmentConverter))]
    public enum TextAlignment
    {
        Start,
        Center,
        End,
    }

    /// <summary>
    /// CharacterWrap and HeadTruncation are not defined in this stub. As a result TailTruncation is
    /// 2 and MiddleTruncation is 3 here, against 4 and 5 in Xamarin.Forms.
    /// </summary>
    public enum LineBreakMode
    {
        NoWrap,
        WordWrap,
        TailTruncation,
        MiddleTruncation,
    }

    /// <summary>
    /// Italic, which is 2 in Xamarin.Forms, is not defined in this stub.
    /// </summary>
    [Flags]
    [TypeConverter(typeof(FontAttributesConverter))]
    public enum FontAttributes
    {
        None = 0,
        Bold = 1,
    }

    [Flags]
    [TypeConverter(typeof(TextDecorationConverter))]
    public enum TextDecorations
    {
        None = 0,
        Underline = 1,
        Strikethrough = 2,
    }

    public enum NamedSize
    {
        Default = 0,
        Micro = 1,
        Small = 2,
        Medium = 3,
        Large = 4,
        Body = 5,
        Header = 6,
        Title = 7,
        Subtitle = 8,
        Caption = 9,
    }

    public enum StackOrientation
    {
        Vertical,
        Horizontal,
    }

    /// <summary>
    /// Both and Neither, which Xamarin.Forms defines after Horizontal, are missing here.
    /// </summary>
    public enum ScrollOrientation
    {
        Vertical,
        Horizontal,
    }

    public enum ScrollBarVisibility
    {
        Default,
        Always,
        Never,
    }

    public enum Aspect
    {
        AspectFit,
        AspectFill,
        Fill,
    }

    /// <summary>
    /// Xamarin.Forms also has Go between Done and Next, so Next, Search and Send are each one lower
    /// here than there.
    /// </summary>
    public enum ReturnType
    {
        Default,
        Done,
        Next,
        Search,
        Send,
    }

    public enum ClearButtonVisibility
    {
        Never,
        WhileEditing,
    }

    /// <summary>
    /// Xamarin.Forms puts Unsupported first, so Phone is 1 there but 0 in this stub, and each later
    /// member is one lower here.
    /// </summary>
    public enum TargetIdiom
    {
        Phone,
        Tablet,
        Desktop,
        TV,
        Watch,
    }

    public enum ItemsUpdatingScrollMode
    {
        KeepItemsInView,
        KeepScrollOffset,
    }

    public enum SelectionMode
    {
        None,
        Single,
        Multiple,
    }

    public enum ItemsLayoutOrientation
    {
        Vertical,
        Horizontal,
    }

    public enum ToolbarItemOrder
    {
        Default,
        Primary,
        Secondary,
    }

    /// <summary>
    /// XProportional, YProportional, WidthProportional and HeightProportional (1, 2, 4 and 8 in
    /// Xamarin.Forms) are not named here. The combined values that are defined match.
    /// </summary>
    [Flags]
    public enum AbsoluteLayoutFlags
    {
        None = 0,
        PositionProportional = 3,
        SizeProportional = 12,
        All = ~0,
    }

    public enum MasterBehavior
    {
        Default,
        Split,
        Popover,
    }

    public enum FlyoutLayoutBehavior
    {
        Default,
        Split,
        Popover,
    }

    public enum DependencyFetchTarget
    {
        GlobalInstance,
        NewInstance,
    }
}
