/*
 * A day stepper: a previous button, a title and a next button inflated from one layout, showing a
 * DateTime formatted by a replaceable projection. Setting Date or Projection stores the value and
 * calls Render, which writes the projected date into the title. The arrow buttons move the date
 * back or forward one day and then raise OnDateSelected; setting Date from code redraws but raises
 * no event. Initialize sets the defaults before inflating and rendering, since Render needs both
 * the title view and a projection.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Universal.Android.Widget
{
    public class DateArrowPickerView
        : RelativeLayout
    {
        #region Events

        public event EventHandler<DateSelectedEventArgs> OnDateSelected;

        #endregion Events

        #region Properties

        /// <summary>
        /// Re-renders on every set, even when the value is unchanged. The time of day is kept as
        /// given; the default from Initialize is today at midnight.
        /// </summary>
        public DateTime Date
        {
            get { return this.mDate; }
            set
            {
                this.mDate = value;
                this.Render();
            }
        }
        /// <summary>
        /// Turns the date into the title text; setting it redraws at once with the current date.
        /// </summary>
        public Func<DateTime, String> Projection
        {
            get { return this.mProjection; }
            set
            {
                this.mProjection = value;
                this.Render();
            }
        }

        protected DateTime mDate;
        protected Func<DateTime, String> mProjection;
        protected ImageButton ButtonPrevious { get; set; }
        protected TextView TextViewTitle { get; set; }
        protected ImageButton ButtonNext { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Runtime wrapping constructor for an existing Java object; Initialize is not run on this
        /// path.
        /// </summary>
        public DateArrowPickerView(
            IntPtr handle,
            JniHandleOwnership transfer
        ) : base(handle, transfer)
        {
        }

        public DateArrowPickerView(
            Context context
        ) : base(context)
        {
            this.Initialize(context, null, 0, 0);
        }

        public DateArrowPickerView(
            Context context,
            IAttributeSet attrs
        ) : base(context, attrs)
        {
            this.Initialize(context, attrs, 0, 0);
        }

        public DateArrowPickerView(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr
        ) : base(context, attrs, defStyleAttr)
        {
            this.Initialize(context, attrs, defStyleAttr, 0);
        }

        public DateArrowPickerView(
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
            this.mDate = DateTime.Today;
            // Default title format: two-digit day, abbreviated month name in the current culture,
            // and four-digit year.
            this.mProjection = (date) => date.ToString("dd-MMM-yyyy");

            View view = LayoutInflater.FromContext(this.Context).Inflate(
                    layoutId: Resource.Layout.arrow_picker_view,
                    root: this,
                    attachToRoot: true
                );

            this.ButtonPrevious = this.FindViewById<ImageButton>(Resource.Id.ButtonPrevious);
            this.TextViewTitle = this.FindViewById<TextView>(Resource.Id.TextViewTitle);
            this.ButtonNext = this.FindViewById<ImageButton>(Resource.Id.ButtonNext);
            // -1, or null for the colour, means "not set in XML", which keeps the layout's own title
            // size and colour.
            var textSize = -1;
            int? textColor = null;
            if (attrs != null)
            {
                TypedArray styledAttributes = this.Context.ObtainStyledAttributes(
                    attrs,
                    Resource.Styleable.DateArrowPickerView
                );
                textSize = styledAttributes.GetDimensionPixelSize(Resource.Styleable.DateArrowPickerView_android_textSize, -1);
                // HasValue separates an unset attribute from a real colour, so the fallback 0
                // given to GetColor is never used; GetColor accepts a literal colour as well as a
                // colour resource.
                textColor = styledAttributes.HasValue(Resource.Styleable.DateArrowPickerView_android_textColor) ? styledAttributes.GetColor(Resource.Styleable.DateArrowPickerView_android_textColor, 0) : null;
                styledAttributes.Recycle();
            }

            if (textSize != -1)
            {
                // The size was already converted to pixels by GetDimensionPixelSize, hence the Px
                // unit.
                this.TextViewTitle.SetTextSize(ComplexUnitType.Px, textSize);
            }
            if (textColor != null)
            {
                this.TextViewTitle.SetTextColor(new global::Android.Graphics.Color(textColor.Value));
            }
            this.ButtonPrevious.Click += (sender, eventArgs) =>
            {
                // Previous goes through the Date setter, so the title is redrawn before listeners
                // receive the new date.
                this.Previous();
                this.OnDateSelected?.Invoke(this, new DateSelectedEventArgs(this.mDate));
            };
            this.ButtonNext.Click += (sender, eventArgs) =>
            {
                this.Next();
                this.OnDateSelected?.Invoke(this, new DateSelectedEventArgs(this.mDate));
            };

            // First draw, showing today's date in the default format.
            this.Render();
        }

        #endregion Constructors

        #region Render

        /// <summary>
        /// Needs a non-null Projection and a title view that Initialize has already found.
        /// </summary>
        public void Render()
        {
            this.TextViewTitle.Text = this.mProjection(this.mDate);
        }

        #endregion Render
        #region Navigation

        public void Previous()
        {
            // AddDays handles month and year boundaries, so stepping back from the first of a
            // month lands on the last day of the previous month.
            this.Date = this.mDate.AddDays(-1);
        }

        public void Next()
        {
            this.Date = this.mDate.AddDays(1);
        }

        #endregion Navigation

        #region Event Args Classes

        public class DateSelectedEventArgs
            : EventArgs
        {
            #region Properties

            /// <summary>
            /// The date after the step, captured when the event was raised.
            /// </summary>
            public DateTime Date { get; protected set; }

            #endregion Properties

            #region Constructors

            public DateSelectedEventArgs(DateTime date)
            {
                this.Date = date;
            }

            #endregion Constructors
        }

        #endregion Event Args Classes
    }
}
