/*
 * Holds a typed Value and shows it as text through a replaceable Projection that defaults to
 * ToString. Both setters redraw, so the text always reflects the current value under the current
 * projection, whichever was set last; a null value shows an empty string.
 */
using System;

using Android.Content;
using Android.Util;
using Android.Widget;

namespace Universal.Android.Widget
{
    public class TextView<T> : global::Android.Widget.TextView
    {
        private T mValue;
        /// <summary>
        /// This is the default projection; replacing it through the Projection property redraws the
        /// current value at once.
        /// </summary>
        private Func<T, string> mProjection = (x) => x.ToString();

        public TextView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public T Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
                // For a non-nullable value type T this test is always true, so that type's default
                // value is projected rather than blanked.
                if (mValue != null)
                    Text = Projection(mValue);
                else Text = string.Empty;
            }
        }

        public Func<T, string> Projection
        {
            get
            {
                return mProjection;
            }
            set
            {
                mProjection = value;
                if (mValue != null)
                    Text = Projection(mValue);
                else
                    Text = string.Empty;
            }
        }
    }
}
