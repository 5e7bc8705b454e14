// Stand-in for the Android platform: Android.Graphics value types, Paint, Path, Matrix, PorterDuff, SurfaceTexture (over SkiaSharp).
using System;
using System.Globalization;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | b & 255; }
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => argb;
        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);
        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);
        public static Color ParseColor(string colorString)
        {
            var s = colorString.TrimStart('#');
            if (!colorString.StartsWith("#") || (s.Length != 6 && s.Length != 8)) throw new ArgumentException("Unknown color");
            var v = (int)uint.Parse(s, NumberStyles.HexNumber);
            return new Color(s.Length == 6 ? v | unchecked((int)0xFF000000) : v);
        }
        public static implicit operator int(Color color) => color.argb;
        public static bool operator ==(Color a, Color b) => a.argb == b.argb;
        public static bool operator !=(Color a, Color b) => a.argb != b.argb;
        public override bool Equals(object obj) => obj is Color c && c.argb == argb;
        public override int GetHashCode() => argb;
        public override string ToString() => $"Color [A={A}, R={R}, G={G}, B={B}]";
        internal SKColor ToSK() => (SKColor)(uint)argb;
        public static Color Transparent => new Color(0);
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Gray => new Color(128, 128, 128);
        public static Color Red => new Color(255, 0, 0);
        public static Color Green => new Color(0, 128, 0);
        public static Color Blue => new Color(0, 0, 255);
    }

    public enum Format { Translucent = -3, Transparent = -2, Opaque = -1, Unknown = 0, Rgba8888 = 1, Rgbx8888 = 2, Rgb888 = 3, Rgb565 = 4 }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Set(left, top, right, bottom); }
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        public bool Contains(int x, int y) => Left < Right && Top < Bottom && x >= Left && x < Right && y >= Top && y < Bottom;
        public override string ToString() => $"Rect({Left}, {Top} - {Right}, {Bottom})";
        internal SKRect ToSK() => new SKRect(Left, Top, Right, Bottom);
    }

    public class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;
        public RectF() { }
        public RectF(float left, float top, float right, float bottom) { Set(left, top, right, bottom); }
        public void Set(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Width() => Right - Left;
        public float Height() => Bottom - Top;
        internal SKRect ToSK() => new SKRect(Left, Top, Right, Bottom);
    }

    public class Point : Java.Lang.Object
    {
        public int X, Y;
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }
    }

    public class PointF : Java.Lang.Object
    {
        public float X, Y;
        public PointF() { }
        public PointF(float x, float y) { X = x; Y = y; }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { Clear, Src, Dst, SrcOver, DstOver, SrcIn, DstIn, SrcOut, DstOut, SrcAtop, DstAtop, Xor }
    }

    [Flags] public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4 }

    public class Paint : Java.Lang.Object
    {
        public enum Style { Fill, Stroke, FillAndStroke }
        public enum Cap { Butt, Round, Square }
        public enum Join { Miter, Round, Bevel }

        internal readonly SKPaint P = new SKPaint();
        public Paint() { }
        public Paint(PaintFlags flags) { AntiAlias = flags.HasFlag(PaintFlags.AntiAlias); }
        public Color Color { get => new Color((int)(uint)P.Color); set => P.Color = value.ToSK(); }
        public int Alpha { get => P.Color.Alpha; set => P.Color = P.Color.WithAlpha((byte)value); }
        public float StrokeWidth { get => P.StrokeWidth; set => P.StrokeWidth = value; }
        public bool AntiAlias { get => P.IsAntialias; set => P.IsAntialias = value; }
        public Cap StrokeCap { get => (Cap)P.StrokeCap; set => P.StrokeCap = (SKStrokeCap)value; }
        public Join StrokeJoin { get => (Join)P.StrokeJoin; set => P.StrokeJoin = (SKStrokeJoin)value; }
        public float TextSize { get; set; } = 12;
        public void SetARGB(int a, int r, int g, int b) => Color = new Color(r, g, b, a);
        public void SetStyle(Style style) => P.Style = (SKPaintStyle)style;
        public Style GetStyle() => (Style)P.Style;
        public float MeasureText(string text) { using var f = Font(); return f.MeasureText(text); }
        internal SKFont Font() => new SKFont(SKTypeface.Default, TextSize);
    }

    public class Path : Java.Lang.Object
    {
        internal readonly SKPath P = new SKPath();
        public void MoveTo(float x, float y) => P.MoveTo(x, y);
        public void LineTo(float x, float y) => P.LineTo(x, y);
        public void QuadTo(float x1, float y1, float x2, float y2) => P.QuadTo(x1, y1, x2, y2);
        public void CubicTo(float x1, float y1, float x2, float y2, float x3, float y3) => P.CubicTo(x1, y1, x2, y2, x3, y3);
        public void Close() => P.Close();
        public void Reset() => P.Reset();
        public bool IsEmpty => P.IsEmpty;
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix M = SKMatrix.Identity;
        public bool IsIdentity => M.IsIdentity;
        public void Reset() => M = SKMatrix.Identity;
        public bool PostRotate(float degrees) { M = M.PostConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
        public bool PostRotate(float degrees, float px, float py) { M = M.PostConcat(SKMatrix.CreateRotationDegrees(degrees, px, py)); return true; }
        public bool PreRotate(float degrees) { M = M.PreConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
        public bool PostScale(float sx, float sy) { M = M.PostConcat(SKMatrix.CreateScale(sx, sy)); return true; }
        public bool PreScale(float sx, float sy) { M = M.PreConcat(SKMatrix.CreateScale(sx, sy)); return true; }
        public bool PostTranslate(float dx, float dy) { M = M.PostConcat(SKMatrix.CreateTranslation(dx, dy)); return true; }
        public bool MapRect(RectF rect)
        {
            var r = M.MapRect(rect.ToSK());
            rect.Set(r.Left, r.Top, r.Right, r.Bottom);
            return (M.SkewX == 0 && M.SkewY == 0) || (M.ScaleX == 0 && M.ScaleY == 0);
        }
    }

    public class SurfaceTexture : Java.Lang.Object
    {
        public SurfaceTexture(int texName) { }
        public void SetDefaultBufferSize(int width, int height) { }
        public void Release() { }
    }
}
