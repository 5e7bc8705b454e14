/*
 * A vertical widget that shows one week as seven tappable day cells, under a title naming the
 * first and last dates, with previous and next buttons that move one week at a time.
 * WeekDatePickerView inflates its layout and reads styled attributes for title and cell colours,
 * backgrounds and navigation. It then builds seven WeekDatePickerDateContainer cells and sets the
 * current week, which fills the cells in date order. Each cell flips its own selection when
 * clicked, restyles itself and raises its own event. The parent reads selection through
 * SelectedDates and changes it by date; setting Week clears every selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using Universal.Android.Extensions;

namespace Universal.Android.Widget
{
    public class WeekDatePickerView : LinearLayout
    {
        #region Constructors
        /// <summary>
        /// Wraps an existing Java peer; Initialize does not run, so the cells and fields are left
        /// unset.
        /// </summary>
        public WeekDatePickerView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {

        }

        public WeekDatePickerView(Context context) : base(context)
        {
            Initialize(context);
        }

        public WeekDatePickerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public WeekDatePickerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr);
        }

        public WeekDatePickerView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs, defStyleAttr, defStyleRes);
        }
        #endregion

        #region Fields

        /// <summary>
        /// Holds the seven cells in position order; the Week setter pairs them by index with the
        /// week's dates sorted ascending.
        /// </summary>
        protected List<WeekDatePickerDateContainer> DateContainers { get; set; }

        protected bool mNavigationEnabled;

        protected Universal.Common.Week mWeek;
        #endregion

        #region Properties

        /// <summary>
        /// A lazy query, worked out again on every enumeration, so it gives the selection at that
        /// moment in cell order, which is ascending date order.
        /// </summary>
        public IEnumerable<DateTime> SelectedDates
        {
            get
            {
                return DateContainers
                    .Where(x => x.IsSelected)
                    .Select(x => x.Date);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Order matters here: the cells must exist before Week is set, because the setter writes
        /// into DateContainers[i]. Colours and backgrounds come first, because the setter's
        /// IsSelected = false applies each cell's unselected style.
        /// </summary>
        private void Initialize(Context context, IAttributeSet attrs = null, int defStyleAttr = 0, int defStyleRes = 0)
        {
            mNavigationEnabled = true;

            // Inflates into this view, so the FindViewById calls below find the layout's parts.
            LayoutInflater.From(Context).Inflate(Resource.Layout.week_date_picker_view, this);

            Orientation = Orientation.Vertical;

            LinearLayout linearLayoutContainers = FindViewById<LinearLayout>(Resource.Id.LinearLayoutContainers);

            TypedArray typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.WeekDatePickerView);

            // -1 means the textSize attribute is absent, and the title keeps its layout size. Px
            // is used because GetDimensionPixelSize already converts to pixels.
            int textSize = typedArray.GetDimensionPixelSize(Resource.Styleable.WeekDatePickerView_android_textSize, -1);
            TextView textViewTitle = FindViewById<TextView>(Resource.Id.TextViewTitle);
            if (textSize != -1)
            {
                textViewTitle.SetTextSize(ComplexUnitType.Px, textSize);
            }

            // GetResourceId gives 0 when the attribute is absent or is not a resource reference,
            // so a literal colour value also falls back to black.
            int textColorId = typedArray.GetResourceId(Resource.Styleable.WeekDatePickerView_android_textColor, 0);
            if (textColorId == 0)
            {
                textColorId = global::Android.Resource.Color.Black;
            }
            textViewTitle.SetTextColor(new global::Android.Graphics.Color(ContextCompat.GetColor(Context, textColorId)));

            DateContainers = new List<WeekDatePickerDateContainer>();
            // Seven cells, each with weight 1, so they share the container's leftover space
            // equally.
            for (int i = 0; i < 7; i++)
            {
                LayoutParams layoutParams = new LayoutParams(
                    ViewGroup.LayoutParams.WrapContent,
                    ViewGroup.LayoutParams.WrapContent,
                    1
                );

                // Each cell gets the same attribute set and default style values as the picker.
                WeekDatePickerDateContainer dateContainer = new WeekDatePickerDateContainer(context, attrs, defStyleAttr, defStyleRes)
                {
                    LayoutParameters = layoutParams,
                };
                DateContainers.Add(dateContainer);
                linearLayoutContainers.AddView(dateContainer);
            }

            // Cell text falls back to black when unselected and to white when selected, in the
            // same way as the title colour.
            int containerTextColorId = typedArray.GetResourceId(Resource.Styleable.WeekDatePickerView_containerTextColor, 0);
            if (containerTextColorId == 0)
            {
                containerTextColorId = global::Android.Resource.Color.Black;
            }

            int selectedTextColorId = typedArray.GetResourceId(Resource.Styleable.WeekDatePickerView_containerSelectedTextColor, 0);
            if (selectedTextColorId == 0)
            {
                selectedTextColorId = global::Android.Resource.Color.White;
            }

            DateContainers.ForEach(delegate (WeekDatePickerDateContainer x)
            {
                x.UnselectedTextColor = new global::Android.Graphics.Color(ContextCompat.GetColor(Context, containerTextColorId));
            });

            DateContainers.ForEach(delegate (WeekDatePickerDateContainer x)
            {
                x.SelectedTextColor = new global::Android.Graphics.Color(ContextCompat.GetColor(Context, selectedTextColorId));
            });

            try
            {
                // Each of the seven containers gets its own drawable instance. If it is missing
                // or unreadable, each container keeps its own default background.
                var backgroundDrawable = typedArray.GetDrawable(Resource.Styleable.WeekDatePickerView_containerBackground);
                if (backgroundDrawable != null)
                {
                    DateContainers.ForEach(delegate (WeekDatePickerDateContainer x)
                    {
                        // Applied straight away so the cell shows its unselected background before
                        // any week is set.
                        x.UnselectedBackground = typedArray.GetDrawable(Resource.Styleable.WeekDatePickerView_containerBackground);
                        x.Background = x.UnselectedBackground;
                    });
                }
            }
            catch
            { }

            try
            {
                // The same pattern for the selected background; it shows only when a cell is
                // selected. On failure or absence, each cell keeps its own default black drawable.
                var selectedBackgroundDrawable = typedArray.GetDrawable(Resource.Styleable.WeekDatePickerView_containerSelectedBackground);
                if (selectedBackgroundDrawable != null)
                {
                    DateContainers.ForEach(delegate (WeekDatePickerDateContainer x)
                    {
                        x.SelectedBackground = typedArray.GetDrawable(Resource.Styleable.WeekDatePickerView_containerSelectedBackground);
                    });
                }
            }
            catch
            { }

            // Defaults to true; the setter shows or hides the buttons right away.
            NavigationEnabled = typedArray.GetBoolean(Resource.Styleable.WeekDatePickerView_navigationEnabled, true);

            // All reads from typedArray, including those inside the ForEach delegates, finish
            // before it is recycled.
            typedArray.Recycle();

            // Starts with the Week built from today's date and DayOfWeek.Saturday; the setter
            // fills in the title and cells.
            Week = new Universal.Common.Week(DateTime.Now.Date, DayOfWeek.Saturday);

            // Each button press goes through the Week setter, so changing week clears every
            // selection.
            FindViewById<ImageButton>(Resource.Id.ButtonPrevious).Click += delegate (object sender, EventArgs eventArgs)
            {
                Week = Week.AddWeeks(-1);
            };

            FindViewById<ImageButton>(Resource.Id.ButtonNext).Click += delegate (object sender, EventArgs eventArgs)
            {
                Week = Week.AddWeeks(1);
            };
        }

        public Universal.Common.Week Week
        {
            get
            {
                return mWeek;
            }

            set
            {
                mWeek = value;
                // The title uses the earliest and latest dates in "d MMM" format for the current
                // culture, for example "3 Mar to 9 Mar". Trim('.') removes a dot left at either
                // end by abbreviated month names.
                FindViewById<TextView>(Resource.Id.TextViewTitle).Text = $"{value.OrderBy(x => x).First().ToString("d MMM").Trim('.')} to {value.OrderBy(x => x).Last().ToString("d MMM").Trim('.')}";

                var dates = value.OrderBy(x => x).ToList();

                // The week may hold at most seven dates, because each index must exist in
                // DateContainers.
                for (int i = 0; i < dates.Count; i++)
                {
                    var date = dates[i];
                    var dateContainer = DateContainers[i];

                    // Clearing the selection before the date changes stops a selection from
                    // carrying over to a different day.
                    dateContainer.IsSelected = false;
                    dateContainer.Date = date;
                }
            }
        }

        /// <summary>
        /// Matches by exact DateTime equality against the dates the cells hold, time of day
        /// included. Setting IsSelected here does not raise DateSelected.
        /// </summary>
        public void Select(DateTime date)
        {
            var dateContainer = DateContainers.FirstOrDefault(x => x.Date == date);
            if (dateContainer != null)
            {
                dateContainer.IsSelected = true;
            }
            else
            {
                // Thrown when the date is not one of the dates currently shown.
                throw new InvalidOperationException("Specified date was not found in the week date picker view.");
            }
        }

        public void Unselect(DateTime date)
        {
            // Same lookup as Select; no DateDeselected event is raised.
            var dateContainer = DateContainers.FirstOrDefault(x => x.Date == date);
            if (dateContainer != null)
            {
                dateContainer.IsSelected = false;
            }
            else
            {
                throw new InvalidOperationException("Specified date was not found in the week date picker view.");
            }
        }

        /// <summary>
        /// Hiding uses Invisible, not Gone, so the buttons still take up their space and the layout
        /// does not shift.
        /// </summary>
        public bool NavigationEnabled
        {
            get
            {
                return mNavigationEnabled;
            }

            set
            {
                mNavigationEnabled = value;
                if (mNavigationEnabled)
                {
                    ShowNavigationButtons();
                }
                else
                {
                    HideNavigationButtons();
                }
            }
        }

        private void ShowNavigationButtons()
        {
            FindViewById<ImageButton>(Resource.Id.ButtonPrevious).Visibility = ViewStates.Visible;
            FindViewById<ImageButton>(Resource.Id.ButtonNext).Visibility = ViewStates.Visible;
        }

        private void HideNavigationButtons()
        {
            FindViewById<ImageButton>(Resource.Id.ButtonPrevious).Visibility = ViewStates.Invisible;
            FindViewById<ImageButton>(Resource.Id.ButtonNext).Visibility = ViewStates.Invisible;
        }
        #endregion
    }

    /// <summary>
    /// One day cell showing the day-of-month number and the abbreviated day name, and toggled by
    /// clicks. Colours and backgrounds are public so the parent can restyle them; changes take
    /// effect at the next assignment of IsSelected.
    /// </summary>
    public class WeekDatePickerDateContainer : RelativeLayout
    {
        #region Constructors
        /// <summary>
        /// Wraps an existing Java peer; Initialize does not run, so TextViewDate and TextViewDay
        /// stay null.
        /// </summary>
        public WeekDatePickerDateContainer(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {

        }

        public WeekDatePickerDateContainer(Context context) : base(context)
        {
            Initialize(context);
        }

        public WeekDatePickerDateContainer(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs);
        }

        public WeekDatePickerDateContainer(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr);
        }

        public WeekDatePickerDateContainer(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs, defStyleAttr, defStyleRes);
        }
        #endregion

        #region Fields
        private DateTime mDate;
        #endregion

        #region Properties
        /// <summary>
        /// Set once in Initialize; the Date setter writes into these, so Date can only be set after
        /// Initialize.
        /// </summary>
        public TextView TextViewDate { get; private set; }

        public TextView TextViewDay { get; private set; }

        /// <summary>
        /// Read only when IsSelected is assigned, so changing this alone does not recolour the
        /// text.
        /// </summary>
        public Color UnselectedTextColor { get; set; }

        public Color SelectedTextColor { get; set; }

        public Drawable UnselectedBackground { get; set; }

        public Drawable SelectedBackground { get; set; }

        public DateTime Date
        {
            get
            {
                return mDate;
            }

            set
            {
                mDate = value;

                TextViewDate.Text = value.Day.ToString();
                // "ddd" gives the culture's abbreviated day name; a Tuesday the 5th shows "5" and
                // "Tue" in English.
                TextViewDay.Text = value.ToString("ddd").Trim('.');
            }
        }

        protected bool mIsSelected;

        public bool IsSelected
        {
            get
            {
                return mIsSelected;
            }

            set
            {
                // Every TextView descendant is recoloured, not only the two found in Initialize.
                mIsSelected = value;

                if (mIsSelected)
                {
                    // A null SelectedBackground removes the cell's background.
                    this.Background = SelectedBackground;

                    foreach (var view in this.EnumerateDescendants())
                    {
                        if (view is TextView)
                        {
                            (view as TextView).SetTextColor(SelectedTextColor);
                        }
                    }
                }
                else
                {
                    this.Background = UnselectedBackground;

                    foreach (var view in this.EnumerateDescendants())
                    {
                        if (view is TextView)
                        {
                            (view as TextView).SetTextColor(UnselectedTextColor);
                        }
                    }
                }
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised only by the click handler, after the toggle, with the cell's Date.
        /// </summary>
        public event EventHandler<Universal.Common.EventArgs<DateTime>> DateSelected;

        public event EventHandler<Universal.Common.EventArgs<DateTime>> DateDeselected;
        #endregion

        #region Methods
        private void Initialize(Context context, IAttributeSet attrs = null, int defStyleAttr = 0, int defStyleRes = 0)
        {
            // The two text views must be found before IsSelected is assigned, because the setter
            // recolours them.
            LayoutInflater.From(Context).Inflate(Resource.Layout.week_date_picker_container_view, this);

            TextViewDate = FindViewById<TextView>(Resource.Id.TextViewDate);
            TextViewDay = FindViewById<TextView>(Resource.Id.TextViewDay);

            UnselectedTextColor = Color.Black;
            SelectedTextColor = Color.White;

            UnselectedBackground = new ColorDrawable(Color.Transparent);
            SelectedBackground = new ColorDrawable(Color.Black);

            // Applies the default unselected colours and background to the freshly inflated views.
            IsSelected = false;

            TextViewDate.SetTextColor(UnselectedTextColor);
            TextViewDay.SetTextColor(UnselectedTextColor);

            this.Background = UnselectedBackground;

            this.Click += delegate (object sender, EventArgs eventArgs)
            {
                // Flips the state first, then raises the event that matches the new state: tapping
                // a selected cell clears it and raises DateDeselected.
                IsSelected = !IsSelected;

                if (IsSelected)
                {
                    DateSelected?.Invoke(this, new Universal.Common.EventArgs<DateTime>(Date));
                }
                else
                {
                    DateDeselected?.Invoke(this, new Universal.Common.EventArgs<DateTime>(Date));
                }
            };
        }
        #endregion
    }
}
