// Stand-in for the Android platform: Java.Lang, Java.IO, Java.Util, Java.Interop basics.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable
    {
        public Object() { }
        /// <summary>
        /// The JNI reference and ownership arguments are ignored here. In Xamarin.Android this
        /// constructor wraps that existing Java object.
        /// </summary>
        public Object(IntPtr javaReference, JniHandleOwnership transfer) { }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// Does nothing in this stub, because there is no Java peer; in Xamarin.Android disposing
        /// releases the JNI reference.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }
    }

    public interface ICharSequence : IJavaObject
    {
        string ToString();
    }

    public sealed class String : Object, ICharSequence, Java.IO.ISerializable
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public sealed class StringBuilder : Object
    {
        readonly System.Text.StringBuilder sb = new();
        public StringBuilder Append(string s) { sb.Append(s); return this; }
        public StringBuilder Replace(int start, int end, string str)
        {
            if (start < 0 || start > sb.Length || start > end) throw new StringIndexOutOfBoundsException();
            end = Math.Min(end, sb.Length);
            sb.Remove(start, end - start).Insert(start, str);
            return this;
        }
        public override string ToString() => sb.ToString();
    }

    public sealed class Class : Object
    {
        Class() { }
    }

    public class Throwable : System.Exception { public Throwable() { } public Throwable(string message) : base(message) { } }
    public class Exception : Throwable { public Exception() { } public Exception(string message) : base(message) { } }
    public class RuntimeException : Exception { public RuntimeException() { } public RuntimeException(string message) : base(message) { } }
    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException() { } public IllegalArgumentException(string message) : base(message) { } }
    public class IllegalStateException : RuntimeException { public IllegalStateException(string message) : base(message) { } }
    public class StringIndexOutOfBoundsException : RuntimeException { }
    public class NullPointerException : RuntimeException { public NullPointerException() { } public NullPointerException(string message) : base(message) { } }
}

namespace Java.IO
{
    public interface ISerializable : IJavaObject { }

    public class IOException : Java.Lang.Exception { public IOException(string message) : base(message) { } }
    public class FileNotFoundException : IOException { public FileNotFoundException(string message) : base(message) { } }

    public class File : Java.Lang.Object, ISerializable
    {
        public File(string pathname) { Path = pathname.Length > 1 ? pathname.TrimEnd('/') : pathname; }
        public File(string parent, string child) : this(parent == null ? child : System.IO.Path.Combine(parent, child)) { }
        public File(File parent, string child) : this(parent?.Path, child) { }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public bool IsDirectory => System.IO.Directory.Exists(Path);
        public bool Exists() => System.IO.File.Exists(Path) || IsDirectory;
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;
        public bool Mkdirs() { if (Exists()) return false; System.IO.Directory.CreateDirectory(Path); return true; }
        public override string ToString() => Path;
        public override bool Equals(object obj) => obj is File f && f.Path == Path;
        public override int GetHashCode() => Path.GetHashCode();
    }
}

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object, Java.IO.ISerializable
    {
        readonly string tag;
        Locale(string tag) { this.tag = tag; }
        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture.Name.Replace('-', '_') is { Length: > 0 } n ? n : "en_US");
        public override string ToString() => tag;
        public string ToLanguageTag() => tag.Replace('_', '-');
        public override bool Equals(object obj) => obj is Locale l && l.tag == tag;
        public override int GetHashCode() => tag.GetHashCode();
    }
}

namespace Java.Interop
{
    public static class JavaObjectExtensions { }
}
