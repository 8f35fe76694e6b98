// Stand-in for Telerik Reporting: measures, styles and watermarks of the report definition.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Telerik.Reporting.Drawing
{
    /// <summary>
    /// Only four units exist here, while Telerik Reporting also has others, such as inches.
    /// </summary>
    public enum UnitType { Pixel, Point, Mm, Cm }

    public struct Unit
    {
        private static readonly double[] PixelsPer = { 1, 96 / 72.0, 96 / 25.4, 96 / 2.54 };
        /// <summary>A value in pixels.</summary>
        public Unit(double value) : this(value, UnitType.Pixel) { }
        public Unit(double value, UnitType type) { Value = value; Type = type; }
        public double Value { get; }
        public UnitType Type { get; }
        public static Unit Cm(double value) => new Unit(value, UnitType.Cm);
        public static Unit Mm(double value) => new Unit(value, UnitType.Mm);
        public static Unit Point(double value) => new Unit(value, UnitType.Point);
        /// <summary>The result keeps the unit of the left value.</summary>
        public static Unit operator -(Unit a, Unit b) => new Unit(a.Value - b.Value * PixelsPer[(int)b.Type] / PixelsPer[(int)a.Type], a.Type);
    }

    public struct PointU
    {
        public PointU(Unit x, Unit y) { X = x; Y = y; }
        public Unit X { get; }
        public Unit Y { get; }
    }

    public struct SizeU
    {
        public SizeU(Unit width, Unit height) { Width = width; Height = height; }
        public Unit Width { get; }
        public Unit Height { get; }
    }

    public class MarginsU
    {
        public MarginsU(Unit left, Unit right, Unit top, Unit bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public Unit Left { get; set; }
        public Unit Right { get; set; }
        public Unit Top { get; set; }
        public Unit Bottom { get; set; }
    }

    public enum HorizontalAlign { Left, Center, Right, Justify }

    public enum ImageSizeMode { AutoSize, Center, Stretch, ScaleProportional, Normal }

    public class Style
    {
        public bool Visible { get; set; } = true;
        public Color BackgroundColor { get; set; }
        public HorizontalAlign TextAlign { get; set; }
        public Unit LineWidth { get; set; }
        public Font Font { get; } = new Font();
        public Padding Padding { get; } = new Padding();
        public BorderColor BorderColor { get; } = new BorderColor();
    }

    public class Font
    {
        public string Name { get; set; }
        public Unit Size { get; set; }
        public bool Bold { get; set; }
    }

    public class Padding
    {
        public Unit Left { get; set; }
        public Unit Right { get; set; }
    }

    public class BorderColor
    {
        public Color Default { get; set; }
    }

    public interface ISelector { }

    public class TypeSelector : ISelector
    {
        public TypeSelector(Type type) { Type = type; }
        public Type Type { get; }
    }

    public class StyleRule
    {
        public List<ISelector> Selectors { get; } = new List<ISelector>();
        public Style Style { get; } = new Style();
    }

    public class Watermark
    {
        public WatermarkPosition Position { get; set; }
        public bool PrintOnFirstPage { get; set; }
        public bool PrintOnLastPage { get; set; }
        public double Opacity { get; set; }
    }

    public class PictureWatermark : Watermark
    {
        public object Image { get; set; }
        public WatermarkSizeMode Sizing { get; set; }
    }

    public enum WatermarkPosition { Behind, Front }

    public enum WatermarkSizeMode { None, Stretch, ScaleProportional }
}

namespace Telerik.Reporting.Drawing.Shapes
{
    public class ShapeBase { }

    public enum LineDirection { NS, EW, NE, NW }

    public class LineShape : ShapeBase
    {
        public LineShape(LineDirection direction) { Direction = direction; }
        public LineDirection Direction { get; }
    }
}
