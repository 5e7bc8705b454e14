// Stand-in for the Android platform: Android.Hardware.Camera (two cameras, blank preview frames, blank JPEG pictures made with SkiaSharp).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Graphics;
using Android.Runtime;
using SkiaSharp;

namespace Android.Hardware
{
    public class Camera : Java.Lang.Object
    {
        public interface IAutoFocusCallback : IJavaObject { void OnAutoFocus(bool success, Camera camera); }
        public interface IPictureCallback : IJavaObject { void OnPictureTaken(byte[] data, Camera camera); }
        public interface IPreviewCallback : IJavaObject { void OnPreviewFrame(byte[] data, Camera camera); }
        public interface IShutterCallback : IJavaObject { void OnShutter(); }

        public class Size : Java.Lang.Object
        {
            public Size(Camera outer, int w, int h) { Width = w; Height = h; }
            public int Width { get; set; }
            public int Height { get; set; }
            public override bool Equals(object obj) => obj is Size s && s.Width == Width && s.Height == Height;
            public override int GetHashCode() => Width * 32713 + Height;
        }

        public class Parameters : Java.Lang.Object
        {
            public const string FocusModeAuto = "auto", FocusModeContinuousPicture = "continuous-picture", FocusModeFixed = "fixed";
            internal int PreviewWidth = 640, PreviewHeight = 480, PictureWidth = 1280, PictureHeight = 960;
            public IList<Size> SupportedPreviewSizes { get; } = new[] { (1920, 1080), (1440, 1080), (1280, 720), (800, 600), (640, 480), (320, 240) }.Select(s => new Size(null, s.Item1, s.Item2)).ToList();
            public IList<Size> SupportedPictureSizes { get; } = new[] { (4000, 3000), (1920, 1080), (1280, 960), (640, 480) }.Select(s => new Size(null, s.Item1, s.Item2)).ToList();
            public IList<string> SupportedFocusModes { get; } = new List<string> { FocusModeAuto, FocusModeContinuousPicture, FocusModeFixed };
            public string FocusMode { get; set; } = FocusModeAuto;
            public int JpegQuality { get; set; } = 90;
            public Size PreviewSize => new Size(null, PreviewWidth, PreviewHeight);
            public Size PictureSize => new Size(null, PictureWidth, PictureHeight);
            public void SetPreviewSize(int width, int height) { PreviewWidth = width; PreviewHeight = height; }
            internal Parameters Copy() => (Parameters)MemberwiseClone();
        }

        static readonly HashSet<int> open = new HashSet<int>();
        readonly int id;
        Parameters parameters = new Parameters();
        bool released, previewing, oneShot, withBuffer;
        IPreviewCallback previewCallback;
        readonly Queue<byte[]> buffers = new Queue<byte[]>();
        Timer frames;

        Camera(int id) { this.id = id; }

        /// <summary>
        /// Fixed at two cameras in this stub; Android reports how many cameras the device actually
        /// has.
        /// </summary>
        public static int NumberOfCameras => 2;

        public static Camera Open() => Open(0);
        public static Camera Open(int cameraId)
        {
            lock (open)
            {
                if (cameraId < 0 || cameraId >= NumberOfCameras || !open.Add(cameraId)) throw new Java.Lang.RuntimeException("Fail to connect to camera service");
            }
            return new Camera(cameraId);
        }

        public int DisplayOrientation { get; private set; }
        public SurfaceTexture PreviewTexture { get; private set; }

        void Check() { if (released) throw new Java.Lang.RuntimeException("Camera is being used after Camera.release() was called"); }

        public Parameters GetParameters() { Check(); return parameters.Copy(); }
        public void SetParameters(Parameters p)
        {
            Check();
            if (!p.SupportedPreviewSizes.Contains(p.PreviewSize) || !p.SupportedPictureSizes.Contains(p.PictureSize) || !p.SupportedFocusModes.Contains(p.FocusMode)) throw new Java.Lang.RuntimeException("setParameters failed");
            parameters = p.Copy();
        }

        public void SetDisplayOrientation(int degrees) { Check(); DisplayOrientation = degrees; }
        public void SetPreviewTexture(SurfaceTexture surfaceTexture) { Check(); PreviewTexture = surfaceTexture; }

        public void StartPreview()
        {
            Check();
            previewing = true;
            // Frames come from a 33 ms thread-pool timer, so preview callbacks run on a timer
            // thread rather than on the event thread Android delivers them on.
            frames ??= new Timer(_ => Frame(), null, 33, 33);
        }

        public void StopPreview()
        {
            Check();
            previewing = false;
            frames?.Dispose();
            frames = null;
        }

        public void SetPreviewCallback(IPreviewCallback cb) { Check(); previewCallback = cb; oneShot = withBuffer = false; }
        public void SetOneShotPreviewCallback(IPreviewCallback cb) { Check(); previewCallback = cb; oneShot = true; withBuffer = false; }
        public void SetPreviewCallbackWithBuffer(IPreviewCallback cb) { Check(); previewCallback = cb; oneShot = false; withBuffer = true; }

        void Frame()
        {
            IPreviewCallback cb;
            byte[] data;
            lock (buffers)
            {
                cb = previewCallback;
                if (!previewing || cb == null) return;
                int y = parameters.PreviewWidth * parameters.PreviewHeight, size = y * 3 / 2;
                if (withBuffer)
                {
                    if (buffers.Count == 0) return;
                    data = buffers.Dequeue();
                    if (data.Length < size) return;
                }
                else data = new byte[size];
                // Only the chroma part of the NV21-sized buffer is set to 128. The luma part stays
                // zero in a new array, which gives a black frame, and in a reused buffer it keeps
                // its old bytes. Android fills the whole buffer with camera image data.
                Array.Fill(data, (byte)128, y, size - y);
                if (oneShot) previewCallback = null;
            }
            cb.OnPreviewFrame(data, this);
        }

        public void AutoFocus(IAutoFocusCallback cb)
        {
            Check();
            if (!previewing) throw new Java.Lang.RuntimeException("autoFocus failed");
            // The callback runs before AutoFocus returns and reports success whenever it is
            // called; Android delivers the focus result later and asynchronously.
            cb?.OnAutoFocus(true, this);
        }

        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
            Check();
            if (!previewing) throw new Java.Lang.RuntimeException("takePicture failed");
            StopPreview();
            shutter?.OnShutter();
            raw?.OnPictureTaken(null, this);
            if (jpeg == null) return;
            // The picture is a plain black JPEG of the picture size. Every callback runs before
            // TakePicture returns, whereas Android delivers them later and asynchronously.
            using var bitmap = new SKBitmap(parameters.PictureWidth, parameters.PictureHeight, SKColorType.Rgb565, SKAlphaType.Opaque);
            bitmap.Erase(SKColors.Black);
            using var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, parameters.JpegQuality);
            jpeg.OnPictureTaken(data.ToArray(), this);
        }

        public void Release()
        {
            if (released) return;
            StopPreview();
            released = true;
            lock (open) open.Remove(id);
        }
    }
}
