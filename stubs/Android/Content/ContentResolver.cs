// Stand-in for the Android platform: Uri, ContentResolver (file:// and content:// rows backed by local files), cursors, ContentValues.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Database;
using Uri = Android.Net.Uri;

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;
        Uri(string text)
        {
            this.text = text;
            var rest = text;
            int colon = rest.IndexOf(':'), slash = rest.IndexOf('/');
            if (colon > 0 && (slash < 0 || colon < slash)) { Scheme = rest.Substring(0, colon); rest = rest.Substring(colon + 1); }
            rest = rest.Split('#')[0].Split('?')[0];
            if (rest.StartsWith("//"))
            {
                rest = rest.Substring(2);
                int end = rest.IndexOf('/');
                EncodedAuthority = end < 0 ? rest : rest.Substring(0, end);
                rest = end < 0 ? "" : rest.Substring(end);
            }
            EncodedPath = rest;
        }
        static string Decode(string s) => s == null ? null : System.Uri.UnescapeDataString(s);
        public static string Encode(string s) => s == null ? null : System.Uri.EscapeDataString(s);
        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new NullReferenceException("uriString"));
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + string.Join("/", file.AbsolutePath.Split('/').Select(Encode)));

        public string Scheme { get; }
        public string EncodedAuthority { get; }
        public string Authority => Decode(EncodedAuthority);
        public string EncodedPath { get; }
        public string Path => Decode(EncodedPath);
        public IList<string> PathSegments => (EncodedPath ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Decode).ToList();
        public string LastPathSegment => PathSegments.LastOrDefault();
        public override string ToString() => text;
        public override bool Equals(object obj) => obj is Uri u && u.text == text;
        public override int GetHashCode() => text.GetHashCode();
    }

    public class NetworkInfo : Java.Lang.Object, Android.OS.IParcelable
    {
        public NetworkInfo(int type, int subtype, string typeName, string subtypeName) { TypeName = typeName; }
        public string TypeName { get; }
    }
}

namespace Android.Database
{
    public interface ICursor : Android.Runtime.IJavaObject
    {
        int GetColumnIndexOrThrow(string columnName);
        bool MoveToFirst();
        string GetString(int columnIndex);
        void Close();
    }

    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        readonly string[] columns;
        readonly List<object[]> rows = new();
        int position = -1;
        public MatrixCursor(string[] columnNames) { columns = columnNames; }
        public void AddRow(object[] columnValues) => rows.Add(columnValues);
        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
        public int GetColumnIndexOrThrow(string columnName) { var i = GetColumnIndex(columnName); return i >= 0 ? i : throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist"); }
        public bool MoveToFirst() { position = 0; return rows.Count > 0; }
        object Cell(int c) => position >= 0 && position < rows.Count ? rows[position][c] : throw new CursorIndexOutOfBoundsException(position, rows.Count);
        public string GetString(int columnIndex) => Cell(columnIndex)?.ToString();
        public void Close() { }
    }

    public class CursorIndexOutOfBoundsException : Java.Lang.RuntimeException
    {
        public CursorIndexOutOfBoundsException(int index, int size) : base($"Index {index} requested, with a size of {size}") { }
    }
}

namespace Android.Content
{
    public sealed class ContentValues : Java.Lang.Object, Android.OS.IParcelable
    {
        internal readonly Dictionary<string, object> Values = new();
        public void Put(string key, string value) => Values[key] = value;
        public void Put(string key, long value) => Values[key] = value;
    }

    public static class ContentUris
    {
        public static Uri WithAppendedId(Uri contentUri, long id) => Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
        public static long ParseId(Uri contentUri) => long.TryParse(contentUri.LastPathSegment, out var id) ? id : -1;
    }

    public class ContentResolver : Java.Lang.Object
    {
        public const string SchemeContent = "content", SchemeFile = "file";
        internal static ContentResolver Instance { get; } = new ContentResolver();
        // Tables of content:// rows keyed by "authority/path"; a row's "_data" names the local file behind it.
        readonly Dictionary<string, List<Dictionary<string, object>>> tables = new();
        long nextId = 1;

        internal void Clear() => tables.Clear();
        static string Table(Uri uri) => uri.Authority + "/" + string.Join("/", uri.PathSegments);

        public Uri Insert(Uri url, ContentValues values)
        {
            if (url.Scheme != SchemeContent) throw new Java.Lang.IllegalArgumentException("Unknown URL " + url);
            var key = Table(url);
            if (!tables.TryGetValue(key, out var rows)) tables[key] = rows = new();
            var row = new Dictionary<string, object>(values.Values);
            if (!row.ContainsKey("_id")) row["_id"] = nextId++;
            if (!row.ContainsKey("_display_name") && row.TryGetValue("_data", out var d) && d != null) row["_display_name"] = System.IO.Path.GetFileName(d.ToString());
            rows.Add(row);
            return ContentUris.WithAppendedId(url, Convert.ToInt64(row["_id"]));
        }

        IEnumerable<Dictionary<string, object>> Rows(Uri uri, string selection, string[] args)
        {
            IEnumerable<Dictionary<string, object>> rows;
            if (tables.TryGetValue(Table(uri), out var all)) rows = all;
            else
            {
                var id = ContentUris.ParseId(uri);
                var parent = uri.PathSegments.Count > 0 ? uri.Authority + "/" + string.Join("/", uri.PathSegments.Take(uri.PathSegments.Count - 1)) : null;
                if (id < 0 || parent == null || !tables.TryGetValue(parent, out all)) return null;
                rows = all.Where(r => Convert.ToInt64(r["_id"]) == id);
            }
            // Selection supports only column = value or column = ? terms joined by AND, compared
            // as strings; the platform hands the whole selection to the provider.
            if (!string.IsNullOrEmpty(selection))
            {
                int a = 0;
                foreach (var cond in selection.Split(new[] { " AND ", " and " }, StringSplitOptions.None))
                {
                    var kv = cond.Split('=', 2);
                    var col = kv[0].Trim();
                    var val = kv[1].Trim() == "?" ? args[a++] : kv[1].Trim().Trim('\'');
                    rows = rows.Where(r => r.TryGetValue(col, out var v) && v?.ToString() == val).ToList();
                }
            }
            return rows.ToList();
        }

        /// <summary>
        /// sortOrder is ignored here and rows come back in insertion order, whereas the platform
        /// passes it to the provider.
        /// </summary>
        public ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            if (uri == null) throw new NullReferenceException("uri");
            if (uri.Scheme == SchemeFile)
            {
                var f = new Java.IO.File(uri.Path);
                var cols = projection ?? new[] { "_display_name", "_size", "_data" };
                var c = new MatrixCursor(cols);
                if (f.Exists()) c.AddRow(cols.Select(n => n switch { "_display_name" => f.Name, "_size" => (object)f.Length(), "_data" => f.Path, "mime_type" => GetType(uri), _ => null }).ToArray());
                return c;
            }
            var rows = Rows(uri, selection, selectionArgs);
            if (rows == null) return null;
            var names = projection ?? rows.SelectMany(r => r.Keys).Distinct().ToArray();
            var cursor = new MatrixCursor(names);
            foreach (var r in rows) cursor.AddRow(names.Select(c => r.TryGetValue(c, out var v) ? v : null).ToArray());
            return cursor;
        }

        string LocalPath(Uri uri)
        {
            if (uri.Scheme == SchemeFile) return uri.Path;
            if (uri.Scheme != SchemeContent) throw new Java.IO.FileNotFoundException("No content provider: " + uri);
            var row = Rows(uri, null, null)?.FirstOrDefault();
            if (row == null || !row.TryGetValue("_data", out var p) || p == null) throw new Java.IO.FileNotFoundException("No content provider: " + uri);
            return p.ToString();
        }

        public Stream OpenInputStream(Uri uri)
        {
            var path = LocalPath(uri);
            if (!File.Exists(path)) throw new Java.IO.FileNotFoundException(path + ": open failed: ENOENT (No such file or directory)");
            return File.OpenRead(path);
        }

        public string GetType(Uri url)
        {
            if (url.Scheme == SchemeContent)
            {
                var row = Rows(url, null, null)?.FirstOrDefault();
                if (row == null) return null;
                if (row.TryGetValue("mime_type", out var m) && m != null) return m.ToString();
                return row.TryGetValue("_data", out var d) && d != null ? MimeOf(d.ToString()) ?? "application/octet-stream" : null;
            }
            return url.Scheme == SchemeFile ? MimeOf(url.Path) : null;
        }

        static readonly Dictionary<string, string> mimes = new()
        {
            ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["gif"] = "image/gif", ["webp"] = "image/webp", ["bmp"] = "image/x-ms-bmp",
            ["pdf"] = "application/pdf", ["zip"] = "application/zip", ["json"] = "application/json", ["txt"] = "text/plain", ["html"] = "text/html",
            ["xml"] = "text/xml", ["csv"] = "text/comma-separated-values", ["mp3"] = "audio/mpeg", ["wav"] = "audio/x-wav", ["ogg"] = "audio/ogg",
            ["mp4"] = "video/mp4", ["3gp"] = "video/3gpp",
        };
        static string MimeOf(string path) => mimes.TryGetValue(System.IO.Path.GetExtension(path ?? "").TrimStart('.').ToLowerInvariant(), out var m) ? m : null;
    }
}
