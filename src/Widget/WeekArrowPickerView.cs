/*
 * An arrow picker that steps through weeks: a title TextView between previous and next
 * ImageButtons, inflated from arrow_picker_view. The current Week and the Projection that turns it
 * into title text are stored in fields, and setting either property redraws through Render. The
 * arrow buttons move the week by one through Previous or Next and then raise OnWeekSelected with
 * the new week; setting Week from code redraws without raising that event.
 */
using System;
using System.Linq;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using Universal.Common;

namespace Universal.Android.Widget
{
    public class WeekArrowPickerView : RelativeLayout
    {
        /// <summary>
        /// Carries the week chosen by an arrow press; Week can be set only in the constructor or by
        /// a derived class.
        /// </summary>
        public class WeekSelectedEventArgs : EventArgs
        {
            public Week Week
            {
                get;
                protected set;
            }

            public WeekSelectedEventArgs(Week week)
            {
                Week = week;
            }
        }

        protected Week mWeek;
        public Week Week
        {
            get
            {
                return mWeek;
            }
            set
            {
                // There is no change check, so every assignment redraws, even when the week is
                // equal to the current one.
                mWeek = value;
                Render();
            }
        }

        protected Func<Week, string> mProjection;
        public Func<Week, string> Projection
        {
            get
            {
                return mProjection;
            }
            set
            {
                // A new projection redraws the current week at once.
                mProjection = value;
                Render();
            }
        }

        public event EventHandler<WeekSelectedEventArgs> OnWeekSelected;

        protected ImageButton ButtonPrevious
        {
            get;
            set;
        }

        protected TextView TextViewTitle
        {
            get;
            set;
        }

        protected ImageButton ButtonNext
        {
            get;
            set;
        }

        public WeekArrowPickerView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public WeekArrowPickerView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public WeekArrowPickerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public WeekArrowPickerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        public WeekArrowPickerView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs, defStyleAttr, defStyleRes);
        }

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) 
        {
            // The fields are set directly rather than through the properties, because those call
            // Render, which needs TextViewTitle, and TextViewTitle is not found until after
            // inflation below.
            mWeek = new Week(DateTime.Today);
            mProjection = (Week week) => 
            {
                // The title shows the first and last day the week enumerates, each as a two-digit
                // day, an abbreviated month name from the current culture and a four-digit year,
                // joined by " to ".
                return week.First().ToString("dd-MMM-yyyy") + " to " + week.Last().ToString("dd-MMM-yyyy");
            };

            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.arrow_picker_view, this, true);

            ButtonPrevious = FindViewById<ImageButton>(Resource.Id.ButtonPrevious);
            TextViewTitle = FindViewById<TextView>(Resource.Id.TextViewTitle);
            ButtonNext = FindViewById<ImageButton>(Resource.Id.ButtonNext);

            var valueTextSize = -1;
            var valueTextColor = -1;

            if (attrs != null)
            {
                TypedArray attributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.WeekArrowPickerView);
                // A pixel size; -1 keeps the size set in the layout.
                valueTextSize = attributes.GetDimensionPixelSize(Resource.Styleable.WeekArrowPickerView_android_textSize, -1);
                valueTextColor = attributes.GetResourceId(Resource.Styleable.WeekArrowPickerView_android_textColor, -1);
                attributes.Recycle();
            }

            if (valueTextSize != -1)
                TextViewTitle.SetTextSize(ComplexUnitType.Px, valueTextSize);
            // The color is read as a resource id and resolved with ContextCompat.GetColor; -1
            // keeps the layout's color.
            if (valueTextColor != -1) TextViewTitle.SetTextColor(new Color(ContextCompat.GetColor(Context, valueTextColor)));

            ButtonPrevious.Click += (object sender, EventArgs eventArgs) =>
            {
                Previous();
                // Raised after Previous has already redrawn, and passes the updated week.
                OnWeekSelected?.Invoke(this, new WeekSelectedEventArgs(mWeek));
            };

            ButtonNext.Click += (object sender, EventArgs eventArgs) =>
            {
                Next();
                OnWeekSelected?.Invoke(this, new WeekSelectedEventArgs(mWeek));
            };

            // First draw of the starting week, needed because the fields were set without the
            // redrawing setters.
            Render();
        }

        public void Render()
        {
            // Reads the fields directly, so it depends on Initialize having found TextViewTitle.
            TextViewTitle.Text = mProjection(mWeek);
        }

        public void Previous()
        {
            // Goes through the Week setter so the title redraws; AddWeeks(-1) moves one week back.
            Week = mWeek.AddWeeks(-1);
        }

        public void Next()
        {
            // AddWeeks(1) moves one week forward, and the setter redraws the title.
            Week = mWeek.AddWeeks(1);
        }
    }
}
