/*
 * An EditText that stores a nullable time of day and opens a TimePickerFragment when tapped,
 * instead of accepting typed input. The Time setter formats the value with Format into Text, or
 * empties Text when the value is null. Each click builds a new picker seeded with the current
 * Time, subscribes a one-shot TimeSet handler, and shows the dialog through the hosting
 * FragmentActivity.
 */
using System;

using Android.Content;
using Android.Util;
using Android.Widget;

using Android.Support.V4.App;

namespace Universal.Android.Widget
{
    public class TimePickerEditText : global::Android.Widget.EditText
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
                // Format is read on every assignment, so a later change to Format shows only after
                // the next Time assignment.
                Text = Time.HasValue ? Time.Value.ToString(Format) : string.Empty;
            }
        }

        public TimePickerEditText(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public TimePickerEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public TimePickerEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        public TimePickerEditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs, defStyleAttr, defStyleRes);
        }

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            // Stops touches from giving the field focus and a soft keyboard, so a single tap
            // raises Click and opens the picker.
            FocusableInTouchMode = false;

            var attributes = Context.ObtainStyledAttributes(attrs, Universal.Android.Resource.Styleable.TimePickerEditText);
            // The default "hh\:mm" is a TimeSpan custom format with an escaped colon: 9 hours 5
            // minutes displays as "09:05".
            Format = attributes.GetString(Universal.Android.Resource.Styleable.TimePickerEditText_format) ?? "hh\\:mm";

            Click += (object sender, EventArgs eventArgs) =>
            {
                // Without a FragmentActivity host there is no support fragment manager to show the
                // dialog, so the click does nothing.
                if (this.Context != null && typeof(FragmentActivity).IsAssignableFrom(this.Context.GetType()))
                {
                    var timePicker = Time.HasValue ? new TimePickerFragment(Time.Value) : new TimePickerFragment(); 
                    // Declared null first so the lambda can refer to itself and unsubscribe on its
                    // first call, leaving no handler attached to the fragment afterwards.
                    TimePickerFragment.OnTimeSetDelegate onTimeSet = null;
                    onTimeSet = (view, hourOfDay, minute) => 
                    {
                        timePicker.TimeSet -= onTimeSet;
                        // Seconds are always zero because the picker reports only hour and minute.
                        var time = new TimeSpan(hourOfDay, minute, 0);
                        Time = time;
                    };
                    timePicker.TimeSet += onTimeSet;
                    // The fragment tag is the upper-cased type name, "TIMEPICKERFRAGMENT".
                    timePicker.Show((this.Context as FragmentActivity).SupportFragmentManager, typeof(TimePickerFragment).Name.ToUpperInvariant());
                }
            };

            attributes.Recycle();
        }
    }
}
