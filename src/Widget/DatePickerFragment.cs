using System;

using Android.App;
using Android.OS;
using Android.Widget;

using DialogFragment = Android.Support.V4.App.DialogFragment;

namespace Universal.Android.Widget
{
    /// <summary>
    /// Support dialog fragment that shows a DatePickerDialog opened on its date, and raises DateSet
    /// with the day the user sets. As in DatePickerDialog, monthOfYear is zero-based (0 is January).
    /// </summary>
    public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        #region Properties

        public event OnDateSetDelegate DateSet;

        protected DateTime mDate;

        #endregion Properties

        #region Constructors

        public DatePickerFragment() : this(DateTime.Today)
        {
        }

        public DatePickerFragment(DateTime date)
        {
            this.mDate = date;
        }

        #endregion Constructors

        #region Methods

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            // DateTime months run from 1 to 12, the dialog's from 0 to 11.
            return new DatePickerDialog(this.Activity, this, this.mDate.Year, this.mDate.Month - 1, this.mDate.Day);
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            this.DateSet?.Invoke(view, year, monthOfYear, dayOfMonth);
        }

        #endregion Methods

        #region Delegates

        public delegate void OnDateSetDelegate(DatePicker view, int year, int monthOfYear, int dayOfMonth);

        #endregion Delegates
    }
}
