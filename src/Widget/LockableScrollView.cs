/*
 * A ScrollView whose scrolling can be switched off through ScrollEnabled while its children still
 * receive touches.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Universal.Android.Widget
{
    public class LockableScrollView : global::Android.Widget.ScrollView
    {
        public bool ScrollEnabled { get; set; } = true;

        #region CONSTRUCTORS

        public LockableScrollView(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public LockableScrollView(Context context) : base(context)
        {
        }

        public LockableScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LockableScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public LockableScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }
        #endregion

        /// <summary>
        /// When disabled, a Down event returns false, so the view does not take the gesture; events
        /// of a gesture it already owns still pass to the base.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
                return ScrollEnabled && base.OnTouchEvent(e);
            else
                return base.OnTouchEvent(e);
        }

        /// <summary>
        /// When disabled it never intercepts, so child views keep every touch and dragging cannot
        /// start a scroll.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            return ScrollEnabled && base.OnInterceptTouchEvent(e);
        }
    }
}
