/*
 * An embeddable signature field made of a prompt TextView, a clear button and a transparent
 * drawing surface. The prompt text, text size, colour and gravity, and the stroke colour and
 * width, can come from XML attributes. Touches become surface-local points stored as segments in a
 * VectorSignature, and the whole signature is redrawn after each change once the surface callback
 * has supplied a holder. While a stroke is in progress the parent is asked not to intercept
 * touches, so a scrolling container does not take over the gesture. Whenever the size changes, the
 * signature is replaced by an empty one sized to the canvas, so a resize discards any strokes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Support.V4.Content;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using Universal.Common.Extensions;
using Universal.Common.Forms;
using Universal.Android.Extensions;

using Path = System.IO.Path;

namespace Universal.Android.Widget
{
    public class SignatureView : RelativeLayout
    {
        protected ISurfaceHolder SurfaceHolder { get; set; }

        /// <summary>
        /// Opaque black, used when no stroke colour attribute is given.
        /// </summary>
        protected Color StrokeColor { get; set; } = new Color(0, 0, 0, 255);

        /// <summary>
        /// Default of 4, passed to DrawVectorSignature unchanged when no stroke width attribute is
        /// given.
        /// </summary>
        protected float StrokeWidth { get; set; } = 4;

        public TextView TextViewSigningPrompt { get; protected set; }

        public ImageButton ButtonClear { get; protected set; }

        public SurfaceView SurfaceView { get; protected set; }

        public string Text
        {
            get
            {
                return TextViewSigningPrompt.Text;
            }
            set
            {
                TextViewSigningPrompt.Text = value;
                // A null or empty prompt collapses the TextView to zero height; any other text
                // restores WrapContent so the prompt takes only the space it needs.
                if (value.IsNullOrEmpty())
                {
                    TextViewSigningPrompt.LayoutParameters.Height = 0;
                }
                else
                {
                    TextViewSigningPrompt.LayoutParameters.Height = ViewGroup.LayoutParams.WrapContent;
                }
            }
        }

        public VectorSignature Signature { get; set; }

        /// <summary>
        /// This JNI handle constructor skips Initialize, so the child views, stroke settings from
        /// attributes and Signature are not set on this path.
        /// </summary>
        public SignatureView(IntPtr handle, JniHandleOwnership tranfer) : base(handle, tranfer)
        {
        }

        public SignatureView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public SignatureView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public SignatureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context, attrs, defStyle, 0);
        }

        public SignatureView(Context context, IAttributeSet attrs, int defStyle, int defStyleRes) : base(context, attrs, defStyle, defStyleRes)
        {
            Initialize(context, attrs, defStyle, defStyleRes);
        }

        void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.signature_view, this, true);

            TextViewSigningPrompt = FindViewById<TextView>(Resource.Id.TextViewSigningPrompt);
            ButtonClear = FindViewById<ImageButton>(Resource.Id.ButtonClear);
            SurfaceView = FindViewById<SurfaceView>(Resource.Id.SurfaceView);

            // Places the surface above the host window; together with the transparent format set
            // later, the strokes appear over the layout.
            SurfaceView.SetZOrderOnTop(true);

            // Defaults to empty so that, with no attributes, the Text setter collapses the prompt.
            var text = string.Empty;
            if (attrs != null)
            {
                TypedArray typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.SignatureView);
                text = typedArray.GetString(Resource.Styleable.SignatureView_android_text);
                // In each of these reads, -1 marks an attribute as absent, so an attribute
                // explicitly set to -1 is also treated as absent. The two colours are read as
                // resource ids and resolved through ContextCompat.GetColor.
                int textSize = typedArray.GetDimensionPixelSize(Resource.Styleable.SignatureView_android_textSize, -1);
                int textColor = typedArray.GetResourceId(Resource.Styleable.SignatureView_android_textColor, -1);
                int strokeColor = typedArray.GetResourceId(Resource.Styleable.SignatureView_android_strokeColor, -1);
                float strokeWidth = typedArray.GetFloat(Resource.Styleable.SignatureView_android_strokeWidth, -1);
                int gravity = typedArray.GetInt(Resource.Styleable.SignatureView_textGravity, -1);
                if (strokeColor != -1)
                {
                    // Turns the resolved ARGB integer from the colour resource into a Color.
                    StrokeColor = new Color(ContextCompat.GetColor(Context, strokeColor));
                }
                else
                {
                    StrokeColor = new Color(0, 0, 0, 255);
                }
                if (strokeWidth != -1)
                {
                    StrokeWidth = strokeWidth;
                }
                else
                {
                    StrokeWidth = 4;
                }
                if (textSize != -1)
                {
                    TextViewSigningPrompt.SetTextSize(ComplexUnitType.Px, textSize);
                }
                if (textColor != -1)
                {
                    TextViewSigningPrompt.SetTextColor(new Color(ContextCompat.GetColor(Context, textColor)));
                }
                if (gravity != -1)
                {
                    // The integer attribute value is cast directly to GravityFlags.
                    TextViewSigningPrompt.Gravity = (GravityFlags)(gravity);
                }
                // Recycle comes after all reads, because the TypedArray must not be used once
                // recycled.
                typedArray.Recycle();
            }
            Text = text;

            // Created with pre-layout sizes, which are normally 0. Draw and OnSizeChanged replace
            // the signature once the real canvas size is known.
            Signature = new VectorSignature(SurfaceView.Width, SurfaceView.Height);

            var surfaceHolderCallback = new SurfaceHolderCallback();
            surfaceHolderCallback.OnSurfaceCreated += (holder) =>
            {
                SurfaceHolder = holder;
                SurfaceHolder.SetFormat(global::Android.Graphics.Format.Transparent);
                Draw();
            };
            SurfaceView.Holder.AddCallback(surfaceHolderCallback);
            
            ButtonClear.Click += OnClear;
            ButtonClear.Visibility = ViewStates.Gone;

            SurfaceView.Touch += (touchSender, touchEventArgs) =>
            {
                int[] location = new int[2];
                SurfaceView.GetLocationOnScreen(location);
                float x = touchEventArgs.Event.RawX - location[0];
                float y = touchEventArgs.Event.RawY - location[1];

                if (touchEventArgs.Event.Action == MotionEventActions.Down)
                {
                    // Claims the gesture for the whole stroke until the Up event below releases
                    // it.
                    Parent.RequestDisallowInterceptTouchEvent(true);
                    Signature.AddSegment(new List<(double, double)>() { (x, y) });

                    if (SurfaceHolder != null)
                    {
                        Draw();
                    }

                    // The clear button stays hidden until the first stroke begins.
                    if (ButtonClear.Visibility != ViewStates.Visible)
                    {
                        ButtonClear.Visibility = ViewStates.Visible;
                    }

                    touchEventArgs.Handled = true;
                }
                else if (touchEventArgs.Event.Action == MotionEventActions.Move)
                {
                    // Extends the newest segment, which relies on a Down event having created one
                    // first, because Last throws on an empty list.
                    Signature.Segments.Last().Add((x, y));

                    if (SurfaceHolder != null)
                    {
                        Draw();
                    }

                    touchEventArgs.Handled = true;
                }
                else if(touchEventArgs.Event.Action == MotionEventActions.Up)
                {
                    // Returns touch interception to the parent once the finger lifts.
                    Parent.RequestDisallowInterceptTouchEvent(false);
                }
            };
        }

        /// <summary>
        /// Hides the clear button again, so it is shown only while strokes exist.
        /// </summary>
        protected virtual void OnClear(object sender, EventArgs eventArgs)
        {
            Signature.Clear();
            Draw();
            ButtonClear.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Runs only once the surface exists and the size has actually changed. For example, a
        /// change from 1080x600 to 1920x600 replaces the signature with an empty 1920x600 one, so
        /// any strokes are lost.
        /// </summary>
        protected override void OnSizeChanged(int width, int height, int oldWidth, int oldHeight)
        {
            base.OnSizeChanged(width, height, oldWidth, oldHeight);
            if (SurfaceHolder != null)
            {
                if (width != oldWidth || height != oldHeight)
                {
                    Signature = new VectorSignature(width, height);
                    Draw();
                }
            }
        }

        protected virtual void Draw()
        {
            var canvas = SurfaceHolder.LockCanvas();

            // The signature must match the canvas size. On a mismatch it is replaced by an empty
            // one, which discards recorded strokes.
            if(Signature.Width != canvas.Width || Signature.Height != canvas.Height)
            {
                Signature = new VectorSignature(canvas.Width, canvas.Height);
            }

            // Clears and redraws the whole frame on every call rather than drawing only the newest
            // points.
            canvas.Clear();
            if (Signature != null)
            {
                // Uses the stroke colour and width read from attributes, or their defaults.
                canvas.DrawVectorSignature(Signature, StrokeColor, StrokeWidth);
            }
            SurfaceHolder.UnlockCanvasAndPost(canvas);
        }
    }
}
