/*
 * A full-panel signature capture control that inflates a layout holding a drawing surface and
 * Accept, Clear and Cancel buttons over a translucent black background. Touches are converted to
 * surface-local points and stored as segments in a VectorSignature, which is redrawn after every
 * change. A Down event starts a new segment and enables Clear and Accept, and a Move event extends
 * the last segment. Drawing from touches waits until the surface callback has supplied a holder.
 * Accept stamps the surface's current size onto the signature and raises SignatureAccepted, while
 * Cancel wipes the strokes and raises SignatureCancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Support.V4.Content;
using Android.Content;
using Android.Util;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using Universal.Common.Forms;
using Universal.Android.Extensions;

using Path = System.IO.Path;

namespace Universal.Android.Widget
{
    public class SignaturePad : FrameLayout
    {
        /// <summary>
        /// Set only when the surface is created; the touch handler draws only after this is
        /// non-null.
        /// </summary>
        private ISurfaceHolder SurfaceHolder { get; set; }

        public event EventHandler<SignatureAcceptedEventArgs> SignatureAccepted;

        public event EventHandler SignatureCancelled;

        public VectorSignature Signature { get; set; }

        protected ImageButton ImageButtonCancel { get; set; }

        protected Button ButtonAccept { get; set; }

        protected Button ButtonClear { get; set; }

        protected SurfaceView SurfaceView { get; set; }

        public SignaturePad(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public SignaturePad(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public SignaturePad(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public SignaturePad(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs, defStyle, 0);
        }

        public SignaturePad(Context context, IAttributeSet attrs, int defStyle, int defStyleRes) : base(context, attrs, defStyle, defStyleRes)
        {
            Initialize(context, attrs, defStyle, defStyleRes);
        }

        protected virtual void InflateView()
        {
            var v = LayoutInflater.FromContext(Context);
            // Attaching to this FrameLayout makes the layout's views children of this control,
            // which AssignViews relies on when it looks them up by id.
            v.Inflate(Resource.Layout.signature_pad, this, true);

            // Alpha 170 of 255 gives black at about two-thirds opacity behind the panel.
            this.SetBackgroundColor(Color.Argb(170, 0, 0, 0));
        }

        /// <summary>
        /// Must run after InflateView, because these ids only exist once the layout has been
        /// inflated into this view.
        /// </summary>
        protected virtual void AssignViews()
        {
            ImageButtonCancel = FindViewById<ImageButton>(Resource.Id.ImageButtonCancel);
            ButtonAccept = FindViewById<Button>(Resource.Id.ButtonAccept);
            ButtonClear = FindViewById<Button>(Resource.Id.ButtonClear);
            SurfaceView = FindViewById<SurfaceView>(Resource.Id.SurfaceView);
        }

        void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            InflateView();
            AssignViews();
            
            // The surface has not been laid out yet, so these sizes are normally 0. OnAccept
            // copies the real size onto the signature before raising the event.
            Signature = new VectorSignature(SurfaceView.Width, SurfaceView.Height);

            var surfaceHolderCallback = new SurfaceHolderCallback();
            surfaceHolderCallback.OnSurfaceCreated += (holder) =>
            {
                SurfaceHolder = holder;
                // A transparent format lets only the strokes cover what lies behind. Drawing here
                // shows any strokes recorded before the surface existed.
                SurfaceHolder.SetFormat(global::Android.Graphics.Format.Transparent);
                Draw();
            };
            SurfaceView.Holder.AddCallback(surfaceHolderCallback);
            
            ButtonAccept.Click += OnAccept;
            ImageButtonCancel.Click += OnCancel;
            ButtonClear.Click += OnClear;


            // Places the surface above the host window, so with its transparent format the strokes
            // appear over the panel.
            SurfaceView.SetZOrderOnTop(true);

            SurfaceView.Touch += (touchSender, touchEventArgs) =>
            {
                // RawX and RawY are screen coordinates, so the surface's screen position is
                // subtracted. For example, RawX 300 with the surface at screen x 100 gives a local
                // x of 200.
                int[] location = new int[2];
                SurfaceView.GetLocationOnScreen(location);
                float x = touchEventArgs.Event.RawX - location[0];
                float y = touchEventArgs.Event.RawY - location[1];

                if (touchEventArgs.Event.Action == MotionEventActions.Down)
                {
                    // Each Down event starts a separate segment holding one point, so lifting the
                    // finger and touching again begins a new stroke.
                    Signature.AddSegment(new List<(double, double)>() { (x, y) });

                    if (SurfaceHolder != null)
                    {
                        Draw();
                    }
                    if (!ButtonClear.Enabled)
                    {
                        ButtonClear.Enabled = true;
                    }
                    if (!ButtonAccept.Enabled)
                    {
                        ButtonAccept.Enabled = true;
                    }
                    touchEventArgs.Handled = true;
                }
                else if (touchEventArgs.Event.Action == MotionEventActions.Move)
                {
                    // Appends to the newest segment. This relies on a Down having created a
                    // segment first, because Last throws when Segments is empty. Up and other
                    // actions are not handled.
                    Signature.Segments.Last().Add((x, y));

                    if (SurfaceHolder != null)
                    {
                        Draw();
                    }

                    touchEventArgs.Handled = true;
                }
            };
        }

        protected virtual void OnClear(object sender, EventArgs eventArgs)
        {
            Signature.Clear();
            Draw();
            ButtonClear.Enabled = false;
            ButtonAccept.Enabled = false;
        }

        protected virtual void OnCancel(object sender, EventArgs eventArgs)
        {
            Signature.Clear();
            Draw();
            SignatureCancelled?.Invoke(this, new EventArgs());
            ButtonClear.Enabled = false;
            ButtonAccept.Enabled = false;
        }

        /// <summary>
        /// The size is refreshed here because the signature was created before layout with the
        /// pre-layout size.
        /// </summary>
        protected virtual void OnAccept(object sender, EventArgs eventArgs)
        {
            Signature.Height = SurfaceView.Height;
            Signature.Width = SurfaceView.Width;
            SignatureAccepted?.Invoke(this, new SignatureAcceptedEventArgs(Signature));
        }
        
        /// <summary>
        /// Clears the whole frame and redraws every segment. It requires SurfaceHolder to be set,
        /// because LockCanvas is called on it directly.
        /// </summary>
        void Draw()
        {
            var canvas = SurfaceHolder.LockCanvas();
            canvas.Clear();
            if (Signature != null)
            {
                canvas.DrawVectorSignature(Signature);
            }
            SurfaceHolder.UnlockCanvasAndPost(canvas);
        }

        /// <summary>
        /// Event data that carries the Signature held by the pad at the moment Accept was pressed.
        /// </summary>
        public class SignatureAcceptedEventArgs : EventArgs
        {
            public VectorSignature Signature { get; protected set; }
            public SignatureAcceptedEventArgs(VectorSignature signature)
            {
                Signature = signature;
            }
        }
    }
}
