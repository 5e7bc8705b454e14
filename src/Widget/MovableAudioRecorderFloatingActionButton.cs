/*
 * Adds long-press dragging to the audio recorder button. A Down schedules OnLongPressed after the
 * system long-press timeout. Once it fires, later Moves reposition the button within its parent's
 * margins and raise PositionChanged. An Up before the timeout cancels the timer and performs a
 * click only if the finger is still over the button. Other actions go to OnTouchEvent, and Cancel
 * also clears a pending long press.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Universal.Android.Extensions;
using Universal.Common;
using Universal.Common.Forms;
using NAudio.Wave;
using System;
using System.Linq;

namespace Universal.Android.Widget
{
    public class MovableAudioRecorderFloatingActionButton : AudioRecorderFloatingActionButton, IPositionChangedObservable
    {
        /// <summary>
        /// Raw screen position of the finger at Down.
        /// </summary>
        private float mDownRawX;
        private float mDownRawY;
        /// <summary>
        /// Offset from finger to view origin, so the view keeps its grab point. For example, with
        /// the view at X 100 and the finger at 130 the offset is -30; moving the finger to 200 puts
        /// the view at 170.
        /// </summary>
        private float mXDifferential;
        private float mYDifferential;
        /// <summary>
        /// Set by the long-press timer and cleared by Up or Cancel; it decides whether Moves drag
        /// the view.
        /// </summary>
        private bool mLongPressed;
        /// <summary>
        /// Posts OnLongPressed back to the looper of the thread that constructed the view.
        /// </summary>
        private Handler mHandler;

        /// <summary>
        /// Carries the clamped X and Y that the view was moved to.
        /// </summary>
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// This path runs no Initialize, so touches are not handled here.
        /// </summary>
        public MovableAudioRecorderFloatingActionButton(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public MovableAudioRecorderFloatingActionButton(Context context) : base(context) { Initialize(context, null, 0, 0); }
        public MovableAudioRecorderFloatingActionButton(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs) { Initialize(context, attrs, 0, 0); }
        public MovableAudioRecorderFloatingActionButton(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Initialize(context, attrs, defStyleAttr, 0); }

        private void Initialize(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            this.mHandler = new Handler();
            this.Touch += (sender, eventArgs) =>
            {
                View view = this;
                // The layout parameters must be MarginLayoutParams, or this cast throws on every
                // touch.
                var layoutParameters = (ViewGroup.MarginLayoutParams)view.LayoutParameters;
                var motionEvent = eventArgs.Event;
                MotionEventActions action = eventArgs.Event.Action;

                if (action == MotionEventActions.Down)
                {
                    mDownRawX = motionEvent.RawX;
                    mDownRawY = motionEvent.RawY;
                    mXDifferential = view.GetX() - mDownRawX;
                    mYDifferential = view.GetY() - mDownRawY;
                    this.Pressed = true;

                    mHandler.PostDelayed(OnLongPressed, ViewConfiguration.LongPressTimeout);

                    // Consuming Down keeps the rest of the gesture coming to this handler.
                    eventArgs.Handled = true;
                }
                else if (action == MotionEventActions.Move)
                {
                    // Before the long press fires, Moves are left unhandled and the view stays
                    // put.
                    if (mLongPressed)
                    {
                        var viewWidth = view.Width;
                        var viewHeight = view.Height;
                        var viewParent = (View)view.Parent;
                        var parentWidth = viewParent.Width;
                        var parentHeight = viewParent.Height;

                        // Clamps to the margins. For example, with a parent width of 1080, a view
                        // width of 168 and margins of 48, X stays between 48 and 864.
                        var newX = motionEvent.RawX + mXDifferential;
                        newX = Math.Max(layoutParameters.LeftMargin, newX);
                        newX = Math.Min(parentWidth - viewWidth - layoutParameters.RightMargin, newX);
                        var newY = motionEvent.RawY + mYDifferential;
                        newY = Math.Max(layoutParameters.TopMargin, newY);
                        newY = Math.Min(parentHeight - viewHeight - layoutParameters.BottomMargin, newY);
                        
                        var animation = view.Animate();
                        animation.X(newX);
                        animation.Y(newY);
                        // A zero duration applies the position immediately, once per Move.
                        animation.SetDuration(0);
                        animation.Start();

                        PositionChanged?.Invoke(this, new PositionChangedEventArgs(newX, newY));

                        eventArgs.Handled = true;
                    }
                    else eventArgs.Handled = false;
                }
                else if (action == MotionEventActions.Up)
                {
                    // An Up before the timeout cancels the pending long press, so it never fires
                    // after the finger lifts.
                    mHandler.RemoveCallbacks(OnLongPressed);

                    var rawEndX = motionEvent.RawX;
                    var rawEndY = motionEvent.RawY;

                    var deltaX = rawEndX - mDownRawX;
                    var deltaY = rawEndY - mDownRawY;

                    if (!mLongPressed)
                    {
                        mLongPressed = false;
                        if (this.Pressed) this.Pressed = false;

                        int[] location = new int[2];
                        this.GetLocationOnScreen(location);

                        float viewX = location[0];
                        float viewRightX = location[0] + this.Width;
                        float viewY = location[1];
                        float viewBottomY = location[1] + this.Height;

                        // Hit test in screen coordinates, edges included; lifting outside the
                        // button gives no click.
                        if (motionEvent.RawX >= viewX && motionEvent.RawX <= viewRightX && motionEvent.RawY >= viewY && motionEvent.RawY <= viewBottomY)
                        {
                            eventArgs.Handled = PerformClick();
                        }
                        else eventArgs.Handled = false;
                    }
                    else
                    {
                        // An Up that ends a drag is consumed and never clicks.
                        mLongPressed = false;
                        eventArgs.Handled = true;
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

                    eventArgs.Handled = this.OnTouchEvent(motionEvent);
                }
            };
        }

        /// <summary>
        /// Runs on the handler thread after the timeout. It clears the pressed highlight so the
        /// drag does not look like a press.
        /// </summary>
        protected virtual void OnLongPressed()
        {
            mLongPressed = true;
            if (this.Pressed) this.Pressed = false;

            // Vibrates for 100 ms only when the app's manifest lists the vibrate permission. API
            // 26 and later use a VibrationEffect, earlier versions the duration overload.
            if (this.Context.GetManifestPermissions().Contains(global::Android.Manifest.Permission.Vibrate))
            {
                var vibrator = (Vibrator)this.Context.GetSystemService(Context.VibratorService);
                if ((int)global::Android.OS.Build.VERSION.SdkInt >= 26)
                {
                    vibrator.Vibrate(VibrationEffect.CreateOneShot(100, VibrationEffect.DefaultAmplitude));
                }
                else vibrator.Vibrate(100);
            }
        }
    }
}
