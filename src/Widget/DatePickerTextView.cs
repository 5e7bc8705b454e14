/*
 * A TextView that opens a date picker dialog when clicked and displays the picked date using
 * Format. Initialize reads the format attribute and registers the click handler. That handler
 * builds a DatePickerFragment starting at the current Date, attaches a self-removing DateSet
 * handler and shows the fragment. The picked date goes through the Date setter, which stores it
 * and rewrites Text.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content.Res;
using Android.App;
using Android.Support.V4.App;

namespace Universal.Android.Widget
{
    public class DatePickerTextView
        : TextView
    {
        #region Properties

        /// <summary>
        /// Applied when Date is assigned; a later change of Format does not reformat the text
        /// already shown.
        /// </summary>
        public String Format { get; set; }
        public DateTime? Date
        {
            get { return this.mDate; }
            set
            {
                this.mDate = value;
                // Without a date the text is emptied.
                this.Text = value.HasValue ? value.Value.ToString(this.Format) : string.Empty;
            }
        }
        protected DateTime? mDate;

        #endregion Properties

        #region Constructors

        public DatePickerTextView(
            Context context
        ) : base(context)
        {
            this.Initialize(context, null, 0, 0);
        }

        public DatePickerTextView(
            Context context,
            IAttributeSet attrs
        ) : base(context, attrs)
        {
            this.Initialize(context, attrs, 0, 0);
        }

        public DatePickerTextView(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr
        ) : base(context, attrs, defStyleAttr)
        {
            this.Initialize(context, attrs, defStyleAttr, 0);
        }

        public DatePickerTextView(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr,
            int defStyleRes
        ) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            this.Initialize(context, attrs, defStyleAttr, defStyleRes);
        }

        private void Initialize(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr,
            int defStyleRes
        )
        {
            var attributes = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.DatePickerTextView);
            // Uses day, abbreviated month and four-digit year when no format attribute is given.
            this.Format = attributes.GetString(Resource.Styleable.DatePickerTextView_format) ?? "dd-MMM-yyyy";
            attributes.Recycle();

            this.Click += (sender, eventArgs) =>
            {
                // Only a FragmentActivity context provides the SupportFragmentManager that Show
                // needs; with any other context the click does nothing.
                if (this.Context != null && typeof(FragmentActivity).IsAssignableFrom(this.Context.GetType()))
                {
                    // With no date yet, the fragment's parameterless constructor is used.
                    var datePicker = this.Date.HasValue ? new DatePickerFragment(this.Date.Value) : new DatePickerFragment();
                    DatePickerFragment.OnDateSetDelegate onDateSet = null;
                    // Removes itself on its first call, so one shown picker updates the date at
                    // most once.
                    onDateSet = (view, year, monthOfYear, dayOfMonth) =>
                    {
                        datePicker.DateSet -= onDateSet;
                        // monthOfYear is zero-based here; adding 1 maps 0 to January for DateTime.
                        this.Date = new DateTime(year, monthOfYear + 1, dayOfMonth);
                    };
                    datePicker.DateSet += onDateSet;
                    datePicker.Show(((FragmentActivity)this.Context).SupportFragmentManager, nameof(DatePickerFragment).ToUpperInvariant());
                }
            };
        }
        #endregion Constructors
    }
}
