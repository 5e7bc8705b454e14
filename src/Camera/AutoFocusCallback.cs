/*
 * Turns the camera's auto-focus callback into the AutoFocus event, passing the success flag and
 * the camera; without handlers, nothing happens.
 */
namespace Universal.Android.Camera
{
    using System;

    using global::Android.Hardware;

    using Java.Lang;

    public class AutoFocusCallback : Java.Lang.Object, global::Android.Hardware.Camera.IAutoFocusCallback
    {
        public event Action<bool, Camera> AutoFocus;

        public void OnAutoFocus(bool success, Camera camera)
        {
            // Call event
            this.AutoFocus?.Invoke(success, camera);
        }
    }
}
