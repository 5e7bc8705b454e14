// Stand-in for the Android platform: Android.Runtime (Java object interop).
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { IntPtr Handle { get; } }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => (T)(object)instance;
    }
}
