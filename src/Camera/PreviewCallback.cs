/*
 * Passes the bytes of each camera preview frame, with the camera, to the PreviewFrame event;
 * nothing is raised when there are no subscribers.
 */
namespace Universal.Android.Camera
{
    using System;

    using global::Android.Hardware;

    using Java.Lang;

    public class PreviewCallback : Java.Lang.Object, global::Android.Hardware.Camera.IPreviewCallback
    {
        public event Action<byte[], Camera> PreviewFrame;

        public void OnPreviewFrame(byte[] data, Camera camera)
        {
            // Call event
            this.PreviewFrame?.Invoke(data, camera);
        }
    }
}
