/*
 * Raises the parameterless Shutter event when the camera reports the shutter moment; without
 * handlers, the callback does nothing.
 */
namespace Universal.Android.Camera
{
    using System;

    using global::Android.Hardware;

    using Java.Lang;

    public class ShutterCallback : Java.Lang.Object, global::Android.Hardware.Camera.IShutterCallback
    {
        public event Action Shutter;

        public void OnShutter()
        {
            // Call event
            this.Shutter?.Invoke();
        }
    }
}
