/*
 * Turns the camera's picture-taken callback into the PictureTaken event, passing the image bytes
 * and the camera; without subscribers, nothing happens.
 */
namespace Universal.Android.Camera
{
    using System;

    using global::Android.Hardware;

    using Java.Lang;

    public class PictureCallback : Java.Lang.Object, global::Android.Hardware.Camera.IPictureCallback
    {
        public event Action<byte[], Camera> PictureTaken;

        public void OnPictureTaken(byte[] data, Camera camera)
        {
            // Call event
            this.PictureTaken?.Invoke(data, camera);
        }
    }
}
