// Stand-in for the Android platform: SurfaceView (holder drawn through a bitmap canvas), TextureView and the input method manager.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public interface ISurfaceHolderCallback : IJavaObject
    {
        void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height);
        void SurfaceCreated(ISurfaceHolder holder);
        void SurfaceDestroyed(ISurfaceHolder holder);
    }

    public interface ISurfaceHolder : IJavaObject
    {
        void AddCallback(ISurfaceHolderCallback callback);
        Canvas LockCanvas();
        void UnlockCanvasAndPost(Canvas canvas);
        void SetFormat(Format format);
    }

    public class SurfaceView : View
    {
        readonly SurfaceHolderImpl holder;
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { holder = new SurfaceHolderImpl(this); }

        public ISurfaceHolder Holder => holder;
        /// <summary>
        /// Ignored here; on Android this places the surface above the window.
        /// </summary>
        public void SetZOrderOnTop(bool onTop) { }

        protected override void OnAttachedToWindow() { base.OnAttachedToWindow(); root.AfterLayout(holder.Create); }
        protected override void OnDetachedFromWindow() { holder.Destroy(); base.OnDetachedFromWindow(); }
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh) { base.OnSizeChanged(w, h, oldw, oldh); holder.Resize(); }
        protected override void OnDraw(Canvas canvas) { if (holder.Surface != null) canvas.DrawBitmap(holder.Surface, 0, 0, null); }

        class SurfaceHolderImpl : Java.Lang.Object, ISurfaceHolder
        {
            readonly SurfaceView view;
            readonly List<ISurfaceHolderCallback> callbacks = new List<ISurfaceHolderCallback>();
            Format format = Format.Opaque;
            internal Bitmap Surface;
            public SurfaceHolderImpl(SurfaceView view) { this.view = view; }
            public void AddCallback(ISurfaceHolderCallback callback) { if (!callbacks.Contains(callback)) callbacks.Add(callback); }
            /// <summary>
            /// Only stores the format for later callbacks; Android updates the surface and calls
            /// SurfaceChanged when the format changes.
            /// </summary>
            public void SetFormat(Format format) => this.format = format;
            public Canvas LockCanvas() => Surface == null ? null : new Canvas(Surface);
            /// <summary>
            /// Posts nothing and asks for no redraw, so what was drawn into the bitmap appears only
            /// when the view next draws, whereas Android sends the frame to the screen.
            /// </summary>
            public void UnlockCanvasAndPost(Canvas canvas) { }
            Bitmap NewSurface() => Bitmap.CreateBitmap(Math.Max(1, view.Width), Math.Max(1, view.Height), Bitmap.Config.Argb8888);
            internal void Create()
            {
                if (Surface != null || view.root == null) return;
                Surface = NewSurface();
                foreach (var c in callbacks.ToArray()) c.SurfaceCreated(this);
                foreach (var c in callbacks.ToArray()) c.SurfaceChanged(this, format, Surface.Width, Surface.Height);
            }
            internal void Resize()
            {
                if (Surface == null || (Surface.Width == view.Width && Surface.Height == view.Height)) return;
                Surface = NewSurface();
                foreach (var c in callbacks.ToArray()) c.SurfaceChanged(this, format, Surface.Width, Surface.Height);
            }
            internal void Destroy()
            {
                if (Surface == null) return;
                foreach (var c in callbacks.ToArray()) c.SurfaceDestroyed(this);
                Surface = null;
            }
        }
    }

    public class TextureView : View
    {
        public TextureView(Context context) : base(context) { }
        public TextureView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextureView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public TextureView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected TextureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public SurfaceTexture SurfaceTexture { get; private set; }
        public event EventHandler<SurfaceTextureAvailableEventArgs> SurfaceTextureAvailable;

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            root.AfterLayout(() =>
            {
                if (SurfaceTexture != null || root == null) return;
                SurfaceTexture = new SurfaceTexture(0);
                SurfaceTextureAvailable?.Invoke(this, new SurfaceTextureAvailableEventArgs(SurfaceTexture, Width, Height));
            });
        }
        /// <summary>
        /// The texture is dropped without any destroyed event, unlike Android, which raises
        /// SurfaceTextureDestroyed first.
        /// </summary>
        protected override void OnDetachedFromWindow() { SurfaceTexture = null; base.OnDetachedFromWindow(); }

        /// <summary>
        /// Drops the surface and size, which the real event args expose as properties.
        /// </summary>
        public class SurfaceTextureAvailableEventArgs : EventArgs { public SurfaceTextureAvailableEventArgs(SurfaceTexture surface, int width, int height) { } }
    }
}

namespace Android.Views.InputMethods
{
    public enum ShowFlags { Implicit = 1 }
    public enum HideSoftInputFlags { None = 0 }

    // Records the soft keyboard requests: IsAcceptingText tells whether it was last shown for a focused view.
    public class InputMethodManager : Java.Lang.Object
    {
        View shownFor;
        public bool IsAcceptingText => shownFor != null && shownFor.IsAttachedToWindow;
        public bool IsActive(View view) => shownFor == view && view.IsFocused;
        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            if (view == null || !view.IsAttachedToWindow) return false;
            shownFor = view;
            return true;
        }
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            if (windowToken == null || shownFor == null || shownFor.WindowToken != windowToken) return false;
            shownFor = null;
            return true;
        }
    }
}
