// Stand-in for the Android platform: Android.OS (Bundle, Build, Environment, Process, Handler, Vibrator, StrictMode, Binder).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.OS
{
    public interface IParcelable : IJavaObject { }
    public interface IBinder : IJavaObject { }

    public class BaseBundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Map = new();
        internal T Read<T>(string key, T def) => Map.TryGetValue(key, out var v) && v is T t ? t : def;
        public Java.Lang.Object Get(string key) => Map.TryGetValue(key, out var v) ? v as Java.Lang.Object ?? (v is string s ? new Java.Lang.String(s) : null) : null;
        public void PutString(string key, string value) => Map[key] = value;
    }

    public sealed class Bundle : BaseBundle, IParcelable
    {
        public Bundle() { }
        public Bundle(Bundle b) { if (b != null) PutAll(b); }
        public void PutAll(Bundle b) { foreach (var kv in b.Map) Map[kv.Key] = kv.Value; }
    }

    public sealed class PersistableBundle : BaseBundle { }

    public enum BuildVersionCodes { Kitkat = 19, N = 24, O = 26, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Settable here with a default of P; on Android it is read-only and reports the
            /// device's level.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public const string DirectoryDcim = "DCIM";
        public static Java.IO.File ExternalStorageDirectory => Android.Content.AppManifest.Dir("external");
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => new Java.IO.File(ExternalStorageDirectory, type);
    }

    public static class Process
    {
        public static List<int> Killed { get; } = new();
        public static int MyPid() => System.Environment.ProcessId;
        /// <summary>
        /// Nothing is killed; the pid is only recorded in Killed.
        /// </summary>
        public static void KillProcess(int pid) => Killed.Add(pid);
    }

    public class Handler : Java.Lang.Object
    {
        readonly List<(Action Action, System.Threading.Timer Timer)> pending = new();
        /// <summary>
        /// Runs the action at once on the caller's thread rather than queuing it on a looper.
        /// </summary>
        public bool Post(Action action) { action(); return true; }
        public bool PostDelayed(Action action, long delayMillis)
        {
            if (delayMillis <= 0) return Post(action);
            (Action, System.Threading.Timer) entry = default;
            var timer = new System.Threading.Timer(_ =>
            {
                lock (pending) { if (!pending.Remove(entry)) return; }
                entry.Item2.Dispose();
                // The delayed action runs on a timer thread, not on the handler's looper.
                action();
            });
            entry = (action, timer);
            lock (pending) pending.Add(entry);
            timer.Change(delayMillis, System.Threading.Timeout.Infinite);
            return true;
        }
        public void RemoveCallbacks(Action action)
        {
            lock (pending)
                foreach (var e in pending.Where(p => p.Action.Equals(action)).ToList()) { pending.Remove(e); e.Timer.Dispose(); }
        }
    }

    public class Vibrator : Java.Lang.Object
    {
        public List<object> Calls { get; } = new();
        /// <summary>
        /// Only records the request; no vibration occurs.
        /// </summary>
        public virtual void Vibrate(long milliseconds) => Calls.Add(milliseconds);
        public virtual void Vibrate(VibrationEffect vibe) => Calls.Add(vibe);
    }

    public class VibrationEffect : Java.Lang.Object
    {
        public const int DefaultAmplitude = -1;
        VibrationEffect(long ms) { Timing = ms; }
        public long Timing { get; }
        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude)
        {
            if (milliseconds <= 0) throw new Java.Lang.IllegalArgumentException("Timing must be > 0");
            if (amplitude != DefaultAmplitude && (amplitude < 1 || amplitude > 255)) throw new Java.Lang.IllegalArgumentException("amplitude must either be DEFAULT_AMPLITUDE, or between 1 and 255 inclusive");
            return new VibrationEffect(milliseconds);
        }
    }

    public sealed class StrictMode : Java.Lang.Object
    {
        public static void SetVmPolicy(VmPolicy policy) { }
        public sealed class VmPolicy : Java.Lang.Object
        {
            public sealed class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }
    }

    public class Binder : Java.Lang.Object, IBinder { }
}
