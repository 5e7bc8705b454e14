/*
 * A TextureView that shows an Android Camera preview, can size itself to the preview's aspect
 * ratio, and wraps the camera's focus, preview-frame and picture calls as delegates. When its
 * surface texture first becomes available, it clears the surface and opens the default camera if
 * permission is granted. Assigning Camera releases any previous camera, rotates the display 90
 * degrees, records the preview size and binds the preview to the texture. With Autofit on, that
 * size flows through SetAspectRatio into OnMeasure. Clear wipes the texture with a one-off EGL
 * context.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Hardware;
using Android.Opengl;
using Android.Runtime;
using Android.Util;
using Android.Views;

using Javax.Microedition.Khronos.Egl;

namespace Universal.Android.Widget
{
    using Camera = global::Android.Hardware.Camera;

    public class CameraView : TextureView
    {
        protected bool mAutofit;
        /// <summary>
        /// The preview size is stored as the camera reports it; SetAspectRatio receives the two
        /// values swapped because of the 90 degree display rotation.
        /// </summary>
        protected int mPreviewSizeWidth;
        protected int mPreviewSizeHeight;

        /// <summary>
        /// Zero in either field means no ratio is known, and OnMeasure then fills all available
        /// space.
        /// </summary>
        protected int mAspectRatioWidth;
        protected int mAspectRatioHeight;


        public IList<Camera.Size> SupportedPreviewSizes
        {
            get;
            protected set;
        }

        public bool Autofit
        {
            get
            {
                return mAutofit;
            }
            set
            {
                mAutofit = value;

                // adjust view if camera is already assigned
                if (mAutofit && mCamera != null)
                {
                    // Height goes first: a 1280x720 preview shown rotated 90 degrees is 720 wide
                    // and 1280 tall.
                    SetAspectRatio(mPreviewSizeHeight, mPreviewSizeWidth);
                }
                
            }
        }

        protected Camera mCamera;
        public Camera Camera
        {
            get
            {
                return mCamera;
            }
            set
            {
                // Reassigning the same camera returns here, which keeps the view from releasing
                // the camera it is about to keep.
                if (mCamera == value)
                {
                    return;
                }

                // The view owns the camera: replacing it or setting null stops and releases the
                // old one, so callers must not reuse it afterwards.
                if (mCamera != null)
                {
                    mCamera.StopPreview();
                    mCamera.Release();
                }

                mCamera = value;

                if (mCamera != null)
                {
                    var cameraParameters = mCamera.GetParameters();
                    SupportedPreviewSizes = cameraParameters.SupportedPreviewSizes;

                    // The display is always rotated 90 degrees, whatever the device orientation or
                    // camera facing.
                    mCamera.SetDisplayOrientation(90);
                    mPreviewSizeWidth = cameraParameters.PreviewSize.Width;
                    mPreviewSizeHeight = cameraParameters.PreviewSize.Height;

                    // adjust view for camera preview
                    if (mAutofit)
                    {
                        SetAspectRatio(mPreviewSizeHeight, mPreviewSizeWidth);
                    }

                    // set the surface texture
                    mCamera.SetPreviewTexture(SurfaceTexture);

                    // measure/layout
                    this.RequestLayout();
                }   
            }
        }


        /// <summary>
        /// This constructor skips Initialize, so no availability handler or styled attributes are
        /// set up for instances made this way.
        /// </summary>
        public CameraView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}
        public CameraView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }
        public CameraView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }
        public CameraView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }
        public CameraView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs, defStyleAttr, defStyleRes);
        }
        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            mAutofit = false;
            
            // assign camera once surface is available
            EventHandler<SurfaceTextureAvailableEventArgs> onSurfaceTextureAvailable = null;
            // The handler needs a reference to itself to unsubscribe, hence the null declaration
            // before the assignment.
            onSurfaceTextureAvailable = delegate (object sender, SurfaceTextureAvailableEventArgs eventArgs)
            {
                // configure only once
                SurfaceTextureAvailable -= onSurfaceTextureAvailable;

                // Post defers the work to the UI thread's queue, after the availability callback
                // has returned.
                Post(() =>
                {
                    // clear just in case camera and surface are already available
                    Clear();

                    // then open camera if we have permission to do so
                    if (context.CheckSelfPermission(global::Android.Manifest.Permission.Camera) == Permission.Granted)
                    {
                        // default to rear-facing camera
                        Camera = Camera.Open();
                    }
                    else
                    {
                        // Without permission the view stays empty, though the caller can still set
                        // the Camera property later.
                        Log.Warn(this.Context.PackageName, $"{this.GetType().FullName}: Could not initialize camera because of lack of permissions.");
                    }
                    
                });
            };
            SurfaceTextureAvailable += onSurfaceTextureAvailable;

            // check for style attributes to use
            if (attrs != null)
            {
                // No camera is assigned yet at this point, so setting Autofit only records the
                // flag.
                var attributes = base.Context.ObtainStyledAttributes(attrs, Resource.Styleable.CameraView);

                if (attributes.GetBoolean(Resource.Styleable.CameraView_autofit, false))
                {
                    this.Autofit = true;
                }

                // Recycle returns the typed array to the framework and must come after the last
                // read.
                attributes.Recycle();
            }
        }



        public void StartPreview()
        {
            // This and the other camera wrappers below need a camera assigned; with none, mCamera
            // is null and the call throws.
            mCamera.StartPreview();
        }

        public void AutoFocus(Action<bool, Camera> autoFocusDelegate)
        {
            // Each call makes a new callback wrapper, so the delegate replaces any earlier one
            // rather than adding to it; a null delegate passes null to the camera.
            var callback = new Universal.Android.Camera.AutoFocusCallback();
            if (autoFocusDelegate != null)
            {
                callback.AutoFocus += autoFocusDelegate;
            }
            else
            {
                callback = null;
            }

            mCamera.AutoFocus(callback);
        }

        public void SetPreviewCallback(Action<byte[], Camera> previewDelegate)
        {
            var previewCallback = new Universal.Android.Camera.PreviewCallback();
            if (previewDelegate != null)
            {
                previewCallback.PreviewFrame += previewDelegate;
            }
            else
            {
                previewCallback = null;
            }
            
            // Passing null here clears the camera's preview callback.
            mCamera.SetPreviewCallback(previewCallback);
        }
        public void SetOneShotPreviewCallback(Action<byte[], Camera> previewDelegate)
        {
            var previewCallback = new Universal.Android.Camera.PreviewCallback();
            if (previewDelegate != null)
            {
                previewCallback.PreviewFrame += previewDelegate;
            }
            else
            {
                previewCallback = null;
            }
            
            mCamera.SetOneShotPreviewCallback(previewCallback);
        }
        public void SetPreviewCallbackWithBuffer(Action<byte[], Camera> previewDelegate)
        {
            var previewCallback = new Universal.Android.Camera.PreviewCallback();
            if (previewDelegate != null)
            {
                previewCallback.PreviewFrame += previewDelegate;
            }
            else
            {
                previewCallback = null;
            }
            
            // With this variant, frames arrive only in buffers queued through
            // Camera.AddCallbackBuffer, and none are queued here.
            mCamera.SetPreviewCallbackWithBuffer(previewCallback);
        }

        public void StopPreview()
        {
            mCamera.StopPreview();
        }

        public void TakePicture(Action shutterDelegate, Action<byte[], Camera> rawDelegate, Action<byte[], Camera> jpegDelegate)
        {
            var shutterCallback = new Universal.Android.Camera.ShutterCallback();
            if (shutterDelegate != null)
            {
                shutterCallback.Shutter += shutterDelegate;
            }
            else
            {
                shutterCallback = null;
            }

            var rawCallback = new Universal.Android.Camera.PictureCallback();
            if (rawDelegate != null)
            {
                rawCallback.PictureTaken += rawDelegate;
            }
            else
            {
                rawCallback = null;
            }

            var jpegCallback = new Universal.Android.Camera.PictureCallback();
            if (jpegDelegate != null)
            {
                jpegCallback.PictureTaken += jpegDelegate;
            }
            else
            {
                jpegCallback = null;
            }

            // Each of the three callbacks is optional: a null delegate becomes a null callback,
            // and that stage is not reported.
            mCamera.TakePicture(shutterCallback, rawCallback, jpegCallback);
        }


        public void SetPreviewSize(int width, int height)
        {
            // The stored size is what the Autofit setter uses later; the preview is not restarted
            // here.
            mPreviewSizeWidth = width;
            mPreviewSizeHeight = height;

            var parameters = mCamera.GetParameters();
            parameters.SetPreviewSize(width, height);
            mCamera.SetParameters(parameters);

            // adjust view for camera preview
            if (mAutofit)
            {
                SetAspectRatio(height, width);
            }
        }



        protected virtual void SetAspectRatio(int width, int height)
        {
            // Zero is allowed and switches OnMeasure back to filling the available space.
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Width and height must be non-negative.");
            }

            mAspectRatioWidth = width;
            mAspectRatioHeight = height;

            this.RequestLayout();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The base measure runs first, and its result is then overwritten by
            // SetMeasuredDimension.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // MeasureSpec modes are not consulted; the sizes are used as hard limits whatever the
            // mode.
            int availableWidth = MeasureSpec.GetSize(widthMeasureSpec);
            int availableHeight = MeasureSpec.GetSize(heightMeasureSpec);

            if (!mAutofit || mAspectRatioWidth == 0 || mAspectRatioHeight == 0)
            {
                // default to having camera fill all available space
                SetMeasuredDimension(availableWidth, availableHeight);
                return;
            }

            // keep the aspect ratio between surface and view
            if (availableWidth < availableHeight * mAspectRatioWidth / mAspectRatioHeight)
            {
                // Here width is the tighter side: with ratio 720:1280 and 1080x2400 available,
                // 2400*720/1280 = 1350 exceeds 1080, so the view measures 1080x1920.
                SetMeasuredDimension(availableWidth, availableWidth * mAspectRatioHeight / mAspectRatioWidth);
            }
            else
            {
                // Otherwise height limits: with 1080x1600 available, 1600*720/1280 = 900, so the
                // view measures 900x1600. Integer division truncates both results.
                SetMeasuredDimension(availableHeight * mAspectRatioWidth / mAspectRatioHeight, availableHeight);
            }
        }








        /// <summary>
        /// Paints the texture transparent black. The camera is detached first because a surface
        /// texture accepts only one producer at a time, and EGL has to attach its own window
        /// surface.
        /// </summary>
        public void Clear()
        {
            // if camera is assigned, unassign it
            if (mCamera != null)
            {
                mCamera.SetPreviewTexture(null);
            }

            // clear surface
            var egl = EGLContext.EGL.JavaCast<IEGL10>();
            var display = egl.EglGetDisplay(EGL10.EglDefaultDisplay);

            egl.EglInitialize(display, null);

            // Asks for 8 bits each for the red, green, blue and alpha channels.
            int[] configAttrs = new int[] {
                EGL10.EglRedSize, 8,
                EGL10.EglGreenSize, 8,
                EGL10.EglBlueSize, 8,
                EGL10.EglAlphaSize, 8,
                EGL10.EglRenderableType, 4,
                EGL10.EglNone, 0,
                EGL10.EglNone
            };

            var configs = new EGLConfig[1];
            var numConfigs = new int[1];
            egl.EglChooseConfig(display, configAttrs, configs, configs.Length, numConfigs);
            // Only the first matching config is requested and used.
            var config = configs[0];
            var context = egl.EglCreateContext(display, config, EGL10.EglNoContext, new int[] { 0x3098, 2, EGL10.EglNone });
            var surface = egl.EglCreateWindowSurface(display, config, SurfaceTexture, new int[] { EGL10.EglNone });

            egl.EglMakeCurrent(display, surface, surface, context);
            // Clearing to all zeros gives transparent black, and the buffer swap pushes that frame
            // into the texture.
            GLES20.GlClearColor(0, 0, 0, 0);
            GLES20.GlClear(GLES20.GlColorBufferBit);
            egl.EglSwapBuffers(display, surface);
            egl.EglDestroySurface(display, surface);
            egl.EglMakeCurrent(display, EGL10.EglNoSurface, EGL10.EglNoSurface, EGL10.EglNoContext);
            egl.EglDestroyContext(display, context);
            // Every EGL object made here is released and the display terminated before returning,
            // so no EGL state outlives the call.
            egl.EglTerminate(display);

            // reassign camera if we have one
            if (mCamera != null)
            {
                // Re-binding makes the texture the camera's preview target again.
                mCamera.SetPreviewTexture(SurfaceTexture);
            }
        }


    }
}
