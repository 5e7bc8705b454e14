// Stand-in for the Android platform: Android.Content.PM (package manager reading the app manifest, permissions).
using System;

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { Permissions = 4096 }

    public class ApplicationInfo : Java.Lang.Object { }

    public class PackageInfo : Java.Lang.Object
    {
        public string[] RequestedPermissions { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static PackageManager Instance { get; } = new PackageManager();

        public class NameNotFoundException : Java.Lang.Exception { public NameNotFoundException(string name) : base(name) { } }

        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Only the app's own package is known here, while Android also answers for any other
            // installed package.
            if (packageName != AppManifest.Package) throw new NameNotFoundException(packageName);
            return new PackageInfo
            {
                RequestedPermissions = flags.HasFlag(PackageInfoFlags.Permissions) && AppManifest.Permissions.Length > 0 ? AppManifest.Permissions : null,
            };
        }
    }
}
