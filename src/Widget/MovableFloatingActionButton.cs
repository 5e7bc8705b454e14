/*
 * A floating action button that listens to its own touches and can be dragged within its parent.
 * By default a gesture becomes a drag as soon as Moves arrive, and an Up within DragTolerance of
 * the Down point on both axes counts as a click. With RequireLongPress the button moves only after
 * the system long-press timeout, and an Up before then clicks. Each Move clamps the position to
 * the parent minus margins, applies it at once and raises Moved.
 */
using Android.Content;
using Android.Support.Design.Widget;
using Android.Util;
using Android.Views;

using System;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using Universal.Android.Extensions;

namespace Universal.Android.Widget
{
    public class MovableFloatingActionButton : FloatingActionButton, global::Android.Views.View.IOnTouchListener
    {
        private float mDownRawX;
        private float mDownRawY;
        private float mXDifferential;
        private float mYDifferential;
        private bool mLongPressed;
        private Handler mHandler;

        /// <summary>
        /// When true, dragging starts only after a long press; XML can set it through
        /// requireLongPress.
        /// </summary>
        public bool RequireLongPress { get; set; }
        public bool VibrateOnLongPress { get; set; }
        /// <summary>
        /// Milliseconds of vibration when the long press fires.
        /// </summary>
        public long VibrationDuration { get; set; }
        /// <summary>
        /// Raw pixels the finger may stray from the Down point and still click. Past this on a
        /// Move, the pressed highlight is cleared.
        /// </summary>
        public float DragTolerance { get; set; }


        public event EventHandler Moved;


        public MovableFloatingActionButton(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public MovableFloatingActionButton(Context context) : base(context) { Initialize(context, null, 0, 0); }
        public MovableFloatingActionButton(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs) { Initialize(context, attrs, 0, 0); }
        public MovableFloatingActionButton(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Initialize(context, attrs, defStyleAttr, 0); }

        private void Initialize(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            this.mHandler = new Handler();
            // Defaults set in code; the styled attributes read below override only
            // RequireLongPress.
            this.DragTolerance = 10.0f;
            this.RequireLongPress = false;
            this.VibrateOnLongPress = true;
            this.VibrationDuration = 100;

            if (attrs != null)
            {
                // Styled attributes are read only when the view comes from XML, and are recycled
                // right after.
                var a = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.MovableFloatingActionButton);
                this.RequireLongPress = a.GetBoolean(Resource.Styleable.MovableFloatingActionButton_requireLongPress, false);
                a.Recycle();
            }

            // The button is its own touch listener, so OnTouch sees every gesture first.
            this.SetOnTouchListener(this);
        }

        bool View.IOnTouchListener.OnTouch(View view, MotionEvent motionEvent)
        {
            // Needs MarginLayoutParams; the margins bound the drag area.
            var layoutParameters = (ViewGroup.MarginLayoutParams)view.LayoutParameters;
            var action = motionEvent.Action;

            if (action == MotionEventActions.Down)
            {
                mDownRawX = motionEvent.RawX;
                mDownRawY = motionEvent.RawY;
                mXDifferential = view.GetX() - mDownRawX;
                mYDifferential = view.GetY() - mDownRawY;
                this.Pressed = true;

                if (RequireLongPress)
                {
                    // OnLongPressed fires after the system long-press timeout unless Up or Cancel
                    // removes it first.
                    mHandler.PostDelayed(OnLongPressed, ViewConfiguration.LongPressTimeout);
                }

                // Consuming Down keeps the rest of the gesture coming to this listener.
                return true;
            }
            else if (action == MotionEventActions.Move)
            {
                // Moves drag the view in the default mode, or in long-press mode once the timer
                // has fired; otherwise they are returned unhandled.
                if (!RequireLongPress || (RequireLongPress && mLongPressed))
                {
                    var viewWidth = view.Width;
                    var viewHeight = view.Height;
                    var viewParent = (View)view.Parent;
                    var parentWidth = viewParent.Width;
                    var parentHeight = viewParent.Height;

                    // Example of the clamp: with a parent height of 1920, a view height of 168 and
                    // margins of 48, Y stays between 48 and 1704.
                    var newX = motionEvent.RawX + mXDifferential;
                    newX = Math.Max(layoutParameters.LeftMargin, newX);
                    newX = Math.Min(parentWidth - viewWidth - layoutParameters.RightMargin, newX);
                    var newY = motionEvent.RawY + mYDifferential;
                    newY = Math.Max(layoutParameters.TopMargin, newY);
                    newY = Math.Min(parentHeight - viewHeight - layoutParameters.BottomMargin, newY);

                    // Either axis passing the tolerance clears the pressed highlight.
                    if (!RequireLongPress && this.Pressed && (Math.Abs(motionEvent.RawX - mDownRawX) > DragTolerance || Math.Abs(motionEvent.RawY - mDownRawY) > DragTolerance))
                    {
                        this.Pressed = false;
                    }
                    
                    view.Animate().X(newX).Y(newY).SetDuration(0).Start();
                    Moved?.Invoke(this, new EventArgs());
                    return true;
                }
                else return false;
            }
            else if (action == MotionEventActions.Up)
            {
                // An Up before the timeout cancels the pending long press.
                if (RequireLongPress) mHandler.RemoveCallbacks(OnLongPressed);

                var rawEndX = motionEvent.RawX;
                var rawEndY = motionEvent.RawY;

                var deltaX = rawEndX - mDownRawX;
                var deltaY = rawEndY - mDownRawY;

                // In long-press mode, lifting before the timeout is always a click, because the
                // view did not move.
                if (RequireLongPress && !mLongPressed)
                {
                    mLongPressed = false;
                    if (this.Pressed) this.Pressed = false;
                    return PerformClick();
                }
                // With the default tolerance of 10, an Up 6 px right and 4 px down clicks, while
                // 12 px right ends a drag without a click.
                if (!RequireLongPress && Math.Abs(deltaX) < DragTolerance && Math.Abs(deltaY) < DragTolerance)
                {
                    if (this.Pressed) this.Pressed = false;
                    mLongPressed = false;
                    return PerformClick();
                }
                else
                {
                    // The end of a drag is consumed and the flags are reset for the next gesture.
                    if (this.Pressed) this.Pressed = false;
                    mLongPressed = false;
                    return true;
                }
            }
            else
            {
                // A cancel ends the gesture without a click, so the pending long press goes too.
                if (action == MotionEventActions.Cancel)
                {
                    mHandler.RemoveCallbacks(OnLongPressed);
                    mLongPressed = false;
                }

                return OnTouchEvent(motionEvent);
            }
        }

        /// <summary>
        /// Marks the gesture as a long press and clears the pressed highlight. It vibrates only
        /// when long press is required, vibration is enabled and the manifest lists the vibrate
        /// permission.
        /// </summary>
        protected virtual void OnLongPressed()
        {
            mLongPressed = true;
            if (this.Pressed) this.Pressed = false;

            if (RequireLongPress && VibrateOnLongPress && this.Context.GetManifestPermissions().Contains(global::Android.Manifest.Permission.Vibrate))
            {
                var vibrator = (Vibrator)this.Context.GetSystemService(Context.VibratorService);
                if ((int)global::Android.OS.Build.VERSION.SdkInt >= 26)
                {
                    vibrator.Vibrate(VibrationEffect.CreateOneShot(VibrationDuration, VibrationEffect.DefaultAmplitude));
                }
                else vibrator.Vibrate(VibrationDuration);
            }
        }
    }
}
