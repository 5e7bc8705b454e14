// Stand-in for the Android platform: Bitmap, BitmapFactory and Canvas over SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object, Android.OS.IParcelable
    {
        public enum Config { Alpha8, Rgb565, Argb4444, Argb8888 }
        public enum CompressFormat { Jpeg, Png }

        SKBitmap sk;
        internal Bitmap(SKBitmap bitmap, bool mutable) { sk = bitmap; IsMutable = mutable; }
        internal SKBitmap SK => sk ?? throw new Java.Lang.IllegalStateException("Can't call this method on a recycled bitmap");

        public bool IsMutable { get; }
        public int Width => SK.Width;
        public int Height => SK.Height;
        public int GetPixel(int x, int y) { Check(x, y); return (int)(uint)SK.GetPixel(x, y); }
        void Check(int x, int y) { if (x < 0 || y < 0 || x >= Width || y >= Height) throw new Java.Lang.IllegalArgumentException(x < 0 || x >= Width ? "x must be < bitmap.width()" : "y must be < bitmap.height()"); }
        public Config GetConfig() => SK.ColorType switch { SKColorType.Alpha8 => Config.Alpha8, SKColorType.Rgb565 => Config.Rgb565, SKColorType.Argb4444 => Config.Argb4444, _ => Config.Argb8888 };

        public Bitmap Copy(Config config, bool isMutable)
        {
            var copy = SK.Copy(ColorType(config));
            return copy == null ? null : new Bitmap(copy, isMutable);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (quality < 0 || quality > 100) throw new Java.Lang.IllegalArgumentException("quality must be 0..100");
            if (stream == null) throw new Java.Lang.NullPointerException();
            var f = format == CompressFormat.Png ? SKEncodedImageFormat.Png : format == CompressFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Webp;
            using var data = SK.Encode(f, quality);
            if (data == null) return false;
            data.SaveTo(stream);
            return true;
        }

        static SKColorType ColorType(Config c) => c switch { Config.Alpha8 => SKColorType.Alpha8, Config.Rgb565 => SKColorType.Rgb565, Config.Argb4444 => SKColorType.Argb4444, _ => SKImageInfo.PlatformColorType };

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0) throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            var ct = ColorType(config);
            var b = new SKBitmap(new SKImageInfo(width, height, ct, ct == SKColorType.Rgb565 ? SKAlphaType.Opaque : SKAlphaType.Premul));
            b.Erase(ct == SKColorType.Rgb565 ? SKColors.Black : SKColors.Transparent);
            return new Bitmap(b, true);
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            if (x < 0 || y < 0) throw new Java.Lang.IllegalArgumentException("x and y must be >= 0");
            if (width <= 0 || height <= 0) throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            if (x + width > source.Width || y + height > source.Height) throw new Java.Lang.IllegalArgumentException("x + width must be <= bitmap.width() and y + height must be <= bitmap.height()");
            var identity = m == null || m.IsIdentity;
            if (!source.IsMutable && x == 0 && y == 0 && width == source.Width && height == source.Height && identity) return source;
            var dst = new SKRect(0, 0, width, height);
            var bounds = identity ? dst : m.M.MapRect(dst);
            var info = source.SK.Info.WithSize((int)Math.Round(bounds.Width), (int)Math.Round(bounds.Height));
            if (!identity && !(m.M.SkewX == 0 && m.M.SkewY == 0 || m.M.ScaleX == 0 && m.M.ScaleY == 0)) info = info.WithAlphaType(SKAlphaType.Premul);
            var b = new SKBitmap(info);
            b.Erase(SKColors.Transparent);
            using (var canvas = new SKCanvas(b))
            using (var image = SKImage.FromBitmap(source.SK))
            {
                canvas.Translate(-bounds.Left, -bounds.Top);
                if (!identity) canvas.Concat(m.M);
                var sampling = filter ? new SKSamplingOptions(SKFilterMode.Linear) : new SKSamplingOptions(SKFilterMode.Nearest);
                canvas.DrawImage(image, new SKRect(x, y, x + width, y + height), dst, sampling, null);
            }
            return new Bitmap(b, true);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            var m = new Matrix();
            m.PostScale((float)dstWidth / src.Width, (float)dstHeight / src.Height);
            return CreateBitmap(src, 0, 0, src.Width, src.Height, m, filter);
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds;
            public int InSampleSize;
            public bool InMutable;
        }

        public static Bitmap DecodeStream(Stream stream) => DecodeStream(stream, null, null);
        /// <summary>
        /// outPadding is never written here; Android fills it with the image's nine-patch padding.
        /// </summary>
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            if (stream == null) return null;
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            return Decode(ms.ToArray(), opts);
        }

        public static Bitmap DecodeFile(string pathName, Options opts) => File.Exists(pathName) ? Decode(File.ReadAllBytes(pathName), opts) : null;

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts) => Decode(data.AsSpan(offset, length).ToArray(), opts);

        static Bitmap Decode(byte[] bytes, Options o)
        {
            using var data = SKData.CreateCopy(bytes);
            using var codec = SKCodec.Create(data);
            if (codec == null) return null;
            var sample = 1;
            while (o != null && sample * 2 <= o.InSampleSize) sample *= 2;
            // Each side is divided by the sample and rounded up, with a minimum of 1; for example,
            // a 101 by 50 image with InSampleSize 3 uses sample 2 and gives 51 by 25.
            int w = Math.Max(1, (codec.Info.Width + sample - 1) / sample), h = Math.Max(1, (codec.Info.Height + sample - 1) / sample);
            // Android also reports the decoded size through outWidth and outHeight on opts; this
            // Options has no such fields, so the computed w and h are never returned to the
            // caller.
            if (o != null && o.InJustDecodeBounds) return null;
            var info = codec.Info.WithColorType(SKImageInfo.PlatformColorType).WithAlphaType(codec.Info.AlphaType == SKAlphaType.Opaque ? SKAlphaType.Opaque : SKAlphaType.Premul);
            var bitmap = SKBitmap.Decode(codec, info);
            if (bitmap == null) return null;
            if (sample > 1)
            {
                var scaled = bitmap.Resize(info.WithSize(w, h), new SKSamplingOptions(SKFilterMode.Linear));
                bitmap.Dispose();
                bitmap = scaled;
            }
            return new Bitmap(bitmap, o != null && o.InMutable);
        }
    }

    public class Canvas : Java.Lang.Object
    {
        internal readonly SKCanvas SK;
        public Bitmap Bitmap { get; }
        public Canvas(Bitmap bitmap)
        {
            if (!bitmap.IsMutable) throw new Java.Lang.IllegalStateException("Immutable bitmap passed to Canvas constructor");
            Bitmap = bitmap;
            SK = new SKCanvas(bitmap.SK);
        }
        public int Width => Bitmap.Width;
        public int Height => Bitmap.Height;
        public void DrawColor(Color color) => SK.DrawColor(color.ToSK());
        public void DrawColor(Color color, PorterDuff.Mode mode) => SK.DrawColor(color.ToSK(), (SKBlendMode)mode);
        public void DrawPath(Path path, Paint paint) => SK.DrawPath(path.P, paint.P);
        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint) => SK.DrawLine(startX, startY, stopX, stopY, paint.P);
        public void DrawPoint(float x, float y, Paint paint) => SK.DrawPoint(x, y, paint.P);
        public void DrawRect(Rect r, Paint paint) => SK.DrawRect(r.ToSK(), paint.P);
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            using var image = SKImage.FromBitmap(bitmap.SK);
            SK.DrawImage(image, left, top, paint?.P);
        }
    }
}
