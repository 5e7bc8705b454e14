/*
 * An EditText that is not typed into; a click opens a date picker dialog, and the field shows the
 * chosen date formatted with Format. Initialize reads the format attribute and attaches the click
 * handler. That handler creates a DatePickerFragment seeded with the current Date, subscribes a
 * one-shot DateSet handler and shows the fragment. When a date is picked, the Date setter stores
 * it and rewrites Text.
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
    public class DatePickerEditText
        : EditText
    {
        #region Properties

        /// <summary>
        /// Used only when Date is set; changing Format afterwards leaves the current text until
        /// Date is assigned again.
        /// </summary>
        public String Format { get; set; }
        public DateTime? Date
        {
            get { return this.mDate; }
            set
            {
                this.mDate = value;
                // A null date clears the text.
                this.Text = value.HasValue ? value.Value.ToString(this.Format) : string.Empty;
            }
        }
        protected DateTime? mDate;

        #endregion Properties

        #region Constructors

        public DatePickerEditText(
            Context context
        ) : base(context)
        {
            this.Initialize(context, null, 0, 0);
        }

        public DatePickerEditText(
            Context context,
            IAttributeSet attrs
        ) : base(context, attrs)
        {
            this.Initialize(context, attrs, 0, 0);
        }

        public DatePickerEditText(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr
        ) : base(context, attrs, defStyleAttr)
        {
            this.Initialize(context, attrs, defStyleAttr, 0);
        }

        public DatePickerEditText(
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
            // With this off, a first tap is delivered as a click instead of taking focus for
            // typing.
            this.FocusableInTouchMode = false;

            var attributes = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.DatePickerEditText);
            // Falls back to day, short month name and four-digit year when the attribute is
            // absent.
            this.Format = attributes.GetString(Resource.Styleable.DatePickerEditText_format) ?? "dd-MMM-yyyy";
            attributes.Recycle();

            this.Click += (sender, eventArgs) =>
            {
                // The picker is shown through SupportFragmentManager, so clicks do nothing unless
                // the view's context is a FragmentActivity.
                if (this.Context != null && typeof(FragmentActivity).IsAssignableFrom(this.Context.GetType()))
                {
                    var datePicker = this.Date.HasValue ? new DatePickerFragment(this.Date.Value) : new DatePickerFragment();
                    // Declared first so the lambda can refer to itself and unsubscribe, which
                    // keeps each picker from setting the date more than once.
                    DatePickerFragment.OnDateSetDelegate onDateSet = null;
                    onDateSet = (view, year, monthOfYear, dayOfMonth) =>
                    {
                        datePicker.DateSet -= onDateSet;
                        // The callback's month counts from zero, so 0 becomes January, which is
                        // month 1 in DateTime.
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
