// Stand-in for the Android platform: Android.Media.ExifInterface, reading tags with MetadataExtractor and writing a JPEG APP1 segment on save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;

namespace Android.Media
{
    public enum Orientation { Normal = 1, Rotate180 = 3, Rotate90 = 6, Rotate270 = 8 }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation", TagImageWidth = "ImageWidth", TagImageLength = "ImageLength";

        // name, IFD (0 primary, 1 Exif, 2 GPS), tag id, TIFF type (1 byte, 2 ascii, 3 short, 4 long, 5 rational, 7 undefined)
        static readonly (string Name, int Ifd, int Id, int Type)[] Tags =
        {
            ("ImageWidth", 0, 0x100, 4), ("ImageLength", 0, 0x101, 4), ("Make", 0, 0x10F, 2), ("Model", 0, 0x110, 2), ("Orientation", 0, 0x112, 3), ("DateTime", 0, 0x132, 2),
            ("ExposureTime", 1, 0x829A, 5), ("FNumber", 1, 0x829D, 5), ("ISOSpeedRatings", 1, 0x8827, 3), ("DateTimeOriginal", 1, 0x9003, 2), ("DateTimeDigitized", 1, 0x9004, 2),
            ("ApertureValue", 1, 0x9202, 5), ("Flash", 1, 0x9209, 3), ("FocalLength", 1, 0x920A, 5), ("SubSecTime", 1, 0x9290, 2), ("SubSecTimeOriginal", 1, 0x9291, 2),
            ("SubSecTimeDigitized", 1, 0x9292, 2), ("WhiteBalance", 1, 0xA403, 3),
            ("GPSLatitudeRef", 2, 1, 2), ("GPSLatitude", 2, 2, 5), ("GPSLongitudeRef", 2, 3, 2), ("GPSLongitude", 2, 4, 5), ("GPSAltitudeRef", 2, 5, 1), ("GPSAltitude", 2, 6, 5),
            ("GPSTimeStamp", 2, 7, 5), ("GPSProcessingMethod", 2, 0x1B, 7), ("GPSDateStamp", 2, 0x1D, 2),
        };

        /// <summary>
        /// Holds only the tags in the table above plus the JPEG frame size. SaveAttributes rebuilds
        /// the Exif segment from this dictionary alone, so any other tag in the file is dropped on
        /// save; Android keeps the other tags it has read.
        /// </summary>
        readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        readonly string path;

        public ExifInterface(string filename)
        {
            path = filename ?? throw new Java.Lang.NullPointerException("filename cannot be null");
            if (!File.Exists(filename)) throw new Java.IO.FileNotFoundException(filename + ": open failed: ENOENT (No such file or directory)");
            Load(File.ReadAllBytes(filename));
        }

        public ExifInterface(Stream inputStream)
        {
            if (inputStream == null) throw new Java.Lang.NullPointerException("inputStream cannot be null");
            var ms = new MemoryStream();
            inputStream.CopyTo(ms);
            Load(ms.ToArray());
        }

        void Load(byte[] bytes)
        {
            IReadOnlyList<MetadataExtractor.Directory> dirs;
            try { dirs = ImageMetadataReader.ReadMetadata(new MemoryStream(bytes)); }
            catch (Exception) { return; }
            foreach (var t in Tags)
            {
                var d = t.Ifd == 0 ? dirs.OfType<ExifIfd0Directory>().FirstOrDefault() : t.Ifd == 1 ? (MetadataExtractor.Directory)dirs.OfType<ExifSubIfdDirectory>().FirstOrDefault() : dirs.OfType<GpsDirectory>().FirstOrDefault();
                var value = d?.GetObject(t.Id);
                if (value != null) attributes[t.Name] = Format(t.Name, value);
            }
            var jpeg = dirs.OfType<JpegDirectory>().FirstOrDefault();
            if (jpeg != null)
            {
                attributes[TagImageWidth] = jpeg.GetImageWidth().ToString(CultureInfo.InvariantCulture);
                attributes[TagImageLength] = jpeg.GetImageHeight().ToString(CultureInfo.InvariantCulture);
            }
        }

        static string Format(string name, object value)
        {
            static string R(Rational r) => r.Numerator + "/" + r.Denominator;
            string s = value switch
            {
                Rational r when name == "FNumber" || name == "ExposureTime" => r.ToDouble().ToString(CultureInfo.InvariantCulture),
                Rational[] a when name == "GPSTimeStamp" => string.Join(":", a.Select(x => ((int)x.ToDouble()).ToString("00"))),
                Rational r => R(r),
                Rational[] a => string.Join(",", a.Select(R)),
                byte[] b => System.Text.Encoding.ASCII.GetString(b),
                Array a => string.Join(",", a.Cast<object>().Select(x => Convert.ToString(x, CultureInfo.InvariantCulture))),
                _ => Convert.ToString(value, CultureInfo.InvariantCulture),
            };
            if (s.StartsWith("ASCII\0\0\0")) s = s.Substring(8);
            return s.TrimEnd('\0');
        }

        public string GetAttribute(string tag)
        {
            if (tag == null) throw new Java.Lang.NullPointerException("tag shouldn't be null");
            return attributes.TryGetValue(tag, out var v) ? v : null;
        }

        public int GetAttributeInt(string tag, int defaultValue)
        {
            var v = GetAttribute(tag);
            return v != null && int.TryParse(v.Split(',')[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        }

        public void SetAttribute(string tag, string value)
        {
            if (tag == null) throw new Java.Lang.NullPointerException("tag shouldn't be null");
            if (value == null) attributes.Remove(tag);
            else attributes[tag] = value;
        }

        public void SaveAttributes()
        {
            if (path == null) throw new Java.IO.IOException("ExifInterface does not support saving attributes for the current input.");
            var b = File.ReadAllBytes(path);
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) throw new Java.IO.IOException("ExifInterface only supports saving attributes on JPEG formats.");
            var o = new MemoryStream();
            o.Write(b, 0, 2);
            var tiff = BuildTiff();
            if (tiff != null)
            {
                o.Write(new byte[] { 0xFF, 0xE1, (byte)((tiff.Length + 8) >> 8), (byte)(tiff.Length + 8), (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 });
                o.Write(tiff);
            }
            int i = 2;
            while (i + 4 <= b.Length && b[i] == 0xFF && b[i + 1] != 0xDA && b[i + 1] != 0xD9)
            {
                int len = b[i + 2] << 8 | b[i + 3];
                bool exif = b[i + 1] == 0xE1 && len >= 8 && i + 8 <= b.Length && b[i + 4] == 'E' && b[i + 5] == 'x' && b[i + 6] == 'i' && b[i + 7] == 'f';
                if (!exif) o.Write(b, i, Math.Min(2 + len, b.Length - i));
                i += 2 + len;
            }
            if (i < b.Length) o.Write(b, i, b.Length - i);
            File.WriteAllBytes(path, o.ToArray());
        }

        byte[] BuildTiff()
        {
            var ifds = new[] { new List<Entry>(), new List<Entry>(), new List<Entry>() };
            foreach (var t in Tags)
            {
                if (!attributes.TryGetValue(t.Name, out var s)) continue;
                // A value that fails to parse or overflows its TIFF type is left out of the saved
                // file without any error.
                try { var (count, value) = Encode(t.Name, t.Type, s); ifds[t.Ifd].Add(new Entry(t.Id, t.Type, count, value)); }
                catch (Exception e) when (e is FormatException || e is OverflowException) { }
            }
            if (ifds.All(l => l.Count == 0)) return null;
            static int Size(List<Entry> l) => l.Count == 0 ? 0 : 6 + 12 * l.Count + l.Sum(x => x.Value.Length > 4 ? (x.Value.Length + 1) & ~1 : 0);
            if (ifds[1].Count > 0) ifds[0].Add(new Entry(0x8769, 4, 1, new byte[4]));
            if (ifds[2].Count > 0) ifds[0].Add(new Entry(0x8825, 4, 1, new byte[4]));
            int exifOffset = 8 + Size(ifds[0]), gpsOffset = exifOffset + Size(ifds[1]);
            for (int k = 0; k < ifds[0].Count; k++)
            {
                var e = ifds[0][k];
                if (e.Id == 0x8769 || e.Id == 0x8825) ifds[0][k] = new Entry(e.Id, 4, 1, BE(e.Id == 0x8769 ? exifOffset : gpsOffset, 4));
            }
            var w = new MemoryStream();
            w.Write(new byte[] { (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8 });
            foreach (var l in ifds.Where(l => l.Count > 0))
            {
                l.Sort((a, c) => a.Id.CompareTo(c.Id));
                var extra = new MemoryStream();
                int dataStart = (int)w.Length + 6 + 12 * l.Count;
                w.Write(BE(l.Count, 2));
                foreach (var e in l)
                {
                    w.Write(BE(e.Id, 2)); w.Write(BE(e.Type, 2)); w.Write(BE(e.Count, 4));
                    if (e.Value.Length <= 4) { w.Write(e.Value); w.Write(new byte[4 - e.Value.Length]); }
                    else { w.Write(BE(dataStart + (int)extra.Length, 4)); extra.Write(e.Value); if (e.Value.Length % 2 == 1) extra.WriteByte(0); }
                }
                w.Write(BE(0, 4));
                extra.WriteTo(w);
            }
            return w.ToArray();
        }

        record struct Entry(int Id, int Type, int Count, byte[] Value);

        static (int, byte[]) Encode(string name, int type, string s)
        {
            var inv = CultureInfo.InvariantCulture;
            if (type == 2 || type == 7) { var a = System.Text.Encoding.ASCII.GetBytes(s + "\0"); return (a.Length, a); }
            var parts = type == 5 && name == "GPSTimeStamp" && s.Contains(':') ? s.Split(':') : s.Split(',');
            var o = new MemoryStream();
            foreach (var p in parts)
            {
                if (type == 1) o.WriteByte(byte.Parse(p, inv));
                else if (type == 3) o.Write(BE(ushort.Parse(p, inv), 2));
                else if (type == 4) o.Write(BE((int)uint.Parse(p, inv), 4));
                else if (p.Contains('/')) { var nd = p.Split('/'); o.Write(BE((int)uint.Parse(nd[0], inv), 4)); o.Write(BE((int)uint.Parse(nd[1], inv), 4)); }
                else { o.Write(BE((int)checked((uint)(double.Parse(p, inv) * 10000)), 4)); o.Write(BE(10000, 4)); }
            }
            return (parts.Length, o.ToArray());
        }

        static byte[] BE(int v, int n) => n == 2 ? new[] { (byte)(v >> 8), (byte)v } : new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
    }
}
