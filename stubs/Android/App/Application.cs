// Stand-in for the Android platform: Application (the running app's root context and global state).
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    /// <summary>
    /// Only the window, input method, notification and vibrator names yield a service here, cached
    /// after first use; any other name gives null, though the platform serves many more.
    /// </summary>
    public class Application : ContextWrapper
    {
        static Context context;
        public static Context Context => context ??= new Application();
        public static Instrumentation Instrumentation { get; private set; } = new Instrumentation();

        public Application() : base(new RootContext()) { }

        internal static readonly List<Activity> Stack = new();
        public static IReadOnlyList<Activity> Activities => Stack;
        public static Activity CurrentActivity => Stack.Count == 0 ? null : Stack[Stack.Count - 1];
        public static void Reset()
        {
            foreach (var a in Stack.ToList()) a.Finish();
            Stack.Clear(); Receivers.Clear(); SentBroadcasts.Clear(); Granted.Clear(); services.Clear(); ContentResolver.Instance.Clear();
            Instrumentation = new Instrumentation();
        }
        internal static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> Receivers = new();
        public static List<Intent> SentBroadcasts { get; } = new();
        internal static readonly HashSet<string> Granted = new();
        static readonly Dictionary<string, Java.Lang.Object> services = new();

        internal static Java.Lang.Object GetService(string name)
        {
            if (services.TryGetValue(name, out var s)) return s;
            s = name switch
            {
                Context.WindowService => new Android.Views.WindowManagerImpl(),
                Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                Context.NotificationService => new NotificationManager(),
                Context.VibratorService => new Android.OS.Vibrator(),
                _ => null
            };
            if (s != null) services[name] = s;
            return s;
        }
    }
}
