/*
 * A TextView that stores a nullable time of day and lets the user pick it in a TimePickerFragment
 * opened on click. Assigning Time writes it into Text using Format, or clears Text for null. Each
 * click creates a new picker preset to the current Time and attaches a handler that removes itself
 * after the first TimeSet and stores the chosen hour and minute back through Time.
 */
using System;

using Android.Content;
using Android.Util;
using Android.Widget;

using Android.Support.V4.App;

namespace Universal.Android.Widget
{
    public class TimePickerTextView : global::Android.Widget.TextView
    {
        public string Format
        {
            get;
            set;
        }

        private TimeSpan? mTime;
        public TimeSpan? Time
        {
            get
            {
                return mTime;
            }
            set
            {
                mTime = value;
                // Text is rebuilt from Format at each assignment, so a Format change shows only
                // after Time is next set.
                Text = Time.HasValue ? Time.Value.ToString(Format) : string.Empty;
            }
        }

        public TimePickerTextView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public TimePickerTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public TimePickerTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        public TimePickerTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs, defStyleAttr, defStyleRes);
        }

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            var attributes = Context.ObtainStyledAttributes(attrs, Universal.Android.Resource.Styleable.TimePickerTextView);
            // Falls back to "hh\:mm" when the layout gives no format: 14 hours 30 minutes displays
            // as "14:30".
            Format = attributes.GetString(Universal.Android.Resource.Styleable.TimePickerTextView_format) ?? "hh\\:mm";

            Click += (object sender, EventArgs eventArgs) =>
            {
                // The picker can be shown only from a FragmentActivity; in any other context the
                // click is ignored.
                if (this.Context != null && typeof(FragmentActivity).IsAssignableFrom(this.Context.GetType()))
                {
                    var timePicker = Time.HasValue ? new TimePickerFragment(Time.Value) : new TimePickerFragment();
                    // Initialised to null so the lambda below can unsubscribe itself on its first
                    // call.
                    TimePickerFragment.OnTimeSetDelegate onTimeSet = null;
                    onTimeSet = (view, hourOfDay, minute) => 
                    {
                        timePicker.TimeSet -= onTimeSet;
                        // Seconds are fixed at zero; assigning through Time also refreshes the
                        // text.
                        var time = new TimeSpan(hourOfDay, minute, 0);
                        Time = time;
                    };
                    timePicker.TimeSet += onTimeSet;
                    // Shown under the tag "TIMEPICKERFRAGMENT", the upper-cased type name.
                    timePicker.Show((this.Context as FragmentActivity).SupportFragmentManager, typeof(TimePickerFragment).Name.ToUpperInvariant());
                }
            };

            attributes.Recycle();
        }
    }
}
