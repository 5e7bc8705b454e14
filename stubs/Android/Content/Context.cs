// Stand-in for the Android platform: Context, ContextWrapper, services, broadcasts and permissions.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Util;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string WindowService = "window", InputMethodService = "input_method", VibratorService = "vibrator", NotificationService = "notification";

        protected Context() { }

        public virtual string PackageName => AppManifest.Package;
        public virtual ApplicationInfo ApplicationInfo => AppManifest.Info;
        public virtual Resources Resources => Resources.System;
        public virtual AssetManager Assets => Resources.Assets;
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        Resources.Theme theme;
        public virtual Resources.Theme Theme => theme ??= Resources.NewTheme();

        public virtual Java.Lang.Object GetSystemService(string name) => Application.GetService(name);
        /// <summary>
        /// This overload always returns null here, whereas the platform returns the matching system
        /// service.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(Java.Lang.Class serviceClass) => null;

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Get(name);

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => new TypedArray(this, set, attrs);

        /// <summary>
        /// Only names added to the application's granted set count here; the platform also grants
        /// normal permissions declared in the manifest at install.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission) => Application.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;

        public virtual void StartActivity(Intent intent) => Activity.Launch(intent, this as Activity, -1, null);

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            Application.Receivers.Add((receiver, filter, this));
            // Always null here; the platform returns a matching sticky broadcast if there is one.
            return null;
        }
        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            if (Application.Receivers.RemoveAll(r => r.Receiver == receiver) == 0) throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
        }
        /// <summary>
        /// Matching receivers run at once on the caller's thread here, whereas the platform
        /// delivers broadcasts later on the main thread.
        /// </summary>
        public virtual void SendBroadcast(Intent intent)
        {
            Application.SentBroadcasts.Add(intent);
            foreach (var r in Application.Receivers.ToList())
                if (r.Filter.Matches(intent)) r.Receiver.OnReceive(r.Context, intent);
        }
    }

    public class ContextWrapper : Context
    {
        Context baseContext;
        public ContextWrapper(Context @base) { baseContext = @base; }
        public Context BaseContext => baseContext;
        protected virtual void AttachBaseContext(Context @base) { baseContext = @base; }
        public override Resources Resources => baseContext?.Resources ?? base.Resources;
    }

    internal class RootContext : Context { }

    public enum FileCreationMode { }

    public interface ISharedPreferences : Android.Runtime.IJavaObject { }

    class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> all = new();
        public static SharedPreferences Get(string name) => all.TryGetValue(name ?? "", out var p) ? p : all[name ?? ""] = new SharedPreferences();
    }

    public enum TrimMemory { }

    // The app's AndroidManifest.xml, read from the first loaded assembly that embeds one.
    internal static class AppManifest
    {
        static System.Xml.Linq.XDocument doc;
        static bool loaded;
        static readonly System.Xml.Linq.XNamespace A = "http://schemas.android.com/apk/res/android";
        public static System.Xml.Linq.XDocument Document
        {
            get
            {
                if (loaded) return doc;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var n = asm.GetName().Name;
                    if (n == "Mono.Android" || asm.IsDynamic) continue;
                    if (!asm.GetManifestResourceNames().Contains("AndroidManifest.xml")) continue;
                    using var s = asm.GetManifestResourceStream("AndroidManifest.xml");
                    doc = System.Xml.Linq.XDocument.Load(s);
                    break;
                }
                loaded = doc != null;
                return doc;
            }
        }
        public static string Package => (string)Document?.Root.Attribute("package") ?? "app";
        public static string[] Permissions => Document?.Root.Elements("uses-permission").Select(e => (string)e.Attribute(A + "name")).Where(p => p != null).ToArray() ?? new string[0];
        public static ApplicationInfo Info => new ApplicationInfo();
        public static Java.IO.File Dir(string sub)
        {
            var f = new Java.IO.File(System.IO.Path.Combine(Root, sub));
            f.Mkdirs();
            return f;
        }
        static string root;
        public static string Root => root ??= System.IO.Path.Combine(System.IO.Path.GetTempPath(), "android-standin", Package + "-" + System.Environment.ProcessId);
    }
}
