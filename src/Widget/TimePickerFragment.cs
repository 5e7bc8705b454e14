/*
 * Wraps a TimePickerDialog in a support DialogFragment. The constructor stores the starting time,
 * and OnCreateDialog builds the dialog from its Hours and Minutes with the fragment itself as
 * listener. The dialog's callback is then forwarded to TimeSet subscribers.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;

using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Universal.Android.Widget
{
    /// <summary>
    /// Support dialog fragment that shows a 24-hour TimePickerDialog opened on its time, and raises
    /// TimeSet with the hour and minute the user sets.
    /// </summary>
    public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        #region Properties

        public event OnTimeSetDelegate TimeSet;

        protected TimeSpan mTime;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// This no-argument form, which Android uses when it recreates a fragment, opens on the
        /// current local time.
        /// </summary>
        public TimePickerFragment() : this(DateTime.Now.TimeOfDay)
        {
        }

        public TimePickerFragment(TimeSpan time)
        {
            this.mTime = time;
        }

        #endregion Constructors

        #region Methods

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // Only hours and minutes are used; seconds and whole days in mTime are ignored, so
            // 1.02:30 opens at 02:30.
            return new TimePickerDialog(this.Activity, this, this.mTime.Hours, this.mTime.Minutes, true);
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // With no subscriber, the chosen time is dropped.
            this.TimeSet?.Invoke(view, hourOfDay, minute);
        }

        #endregion Methods

        #region Delegates

        public delegate void OnTimeSetDelegate(TimePicker view, int hourOfDay, int minute);

        #endregion Delegates
    }
}
