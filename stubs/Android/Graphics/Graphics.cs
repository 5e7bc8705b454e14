// Stand-in for the Android platform: Android.Graphics value types, Paint, Path, Matrix, PorterDuff, SurfaceTexture (over SkiaSharp).
using System;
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
        public static implicit operator int(Color color) => color.argb;
        public override bool Equals(object obj) => obj is Color c && c.argb == argb;
        public override int GetHashCode() => argb;
        public override string ToString() => $"Color [A={A}, R={R}, G={G}, B={B}]";
        internal SKColor ToSK() => (SKColor)(uint)argb;
        public static Color Transparent => new Color(0);
        public static Color Black => new Color(0, 0, 0);
        public static Color White => new Color(255, 255, 255);
        public static Color Gray => new Color(128, 128, 128);
        public static Color Red => new Color(255, 0, 0);
        public static Color Blue => new Color(0, 0, 255);
    }

    public enum Format { Translucent = -3, Transparent = -2, Opaque = -1 }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Set(left, top, right, bottom); }
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
        public override string ToString() => $"Rect({Left}, {Top} - {Right}, {Bottom})";
        internal SKRect ToSK() => new SKRect(Left, Top, Right, Bottom);
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { Clear }
    }

    [Flags] public enum PaintFlags { AntiAlias = 1 }

    public class Paint : Java.Lang.Object
    {
        public enum Style { Fill, Stroke }

        internal readonly SKPaint P = new SKPaint();
        public Paint() { }
        public Paint(PaintFlags flags) { AntiAlias = flags.HasFlag(PaintFlags.AntiAlias); }
        public Color Color { get => new Color((int)(uint)P.Color); set => P.Color = value.ToSK(); }
        public float StrokeWidth { get => P.StrokeWidth; set => P.StrokeWidth = value; }
        public bool AntiAlias { get => P.IsAntialias; set => P.IsAntialias = value; }
        public float TextSize { get; set; } = 12;
        public void SetARGB(int a, int r, int g, int b) => Color = new Color(r, g, b, a);
        public void SetStyle(Style style) => P.Style = (SKPaintStyle)style;
        public float MeasureText(string text) { using var f = Font(); return f.MeasureText(text); }
        internal SKFont Font() => new SKFont(SKTypeface.Default, TextSize);
    }

    public class Path : Java.Lang.Object
    {
        internal readonly SKPath P = new SKPath();
        public void MoveTo(float x, float y) => P.MoveTo(x, y);
        public void CubicTo(float x1, float y1, float x2, float y2, float x3, float y3) => P.CubicTo(x1, y1, x2, y2, x3, y3);
    }

    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix M = SKMatrix.Identity;
        public bool IsIdentity => M.IsIdentity;
        public bool PostRotate(float degrees) { M = M.PostConcat(SKMatrix.CreateRotationDegrees(degrees)); return true; }
        public bool PostScale(float sx, float sy) { M = M.PostConcat(SKMatrix.CreateScale(sx, sy)); return true; }
    }

    public class SurfaceTexture : Java.Lang.Object
    {
        /// <summary>
        /// The texture name is ignored and no image stream is set up. On Android a SurfaceTexture
        /// receives frames into that OpenGL ES texture.
        /// </summary>
        public SurfaceTexture(int texName) { }
    }
}
