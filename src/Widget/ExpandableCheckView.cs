/*
 * Provides a single on/off check with a collapsible note field, built the same way as the yes/no
 * view but holding a plain bool. Initialize reads XML attributes, inflates a left- or right-button
 * layout, finds the child views, loads the icons and wires the check and expand buttons. The
 * Value, ExpandedText and IsExpanded setters each store state and call RenderButtons, which
 * derives every icon from the current values. The expand button flips the expansion flag and runs
 * Expand or Collapse, which show or hide the input and keyboard and then re-render.
 */
using System;

using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;

using global::Android.Graphics.Drawables;

using Universal.Common.Extensions;
using Universal.Common.Forms;

using Universal.Android.Extensions;

namespace Universal.Android.Widget
{
    /// <summary>
    /// Implements IValueHolder&lt;bool&gt;, so there is no unset state; the value starts as false.
    /// </summary>
    public class ExpandableCheckView : LinearLayout, IValueHolder<bool>
    {
        #region Events

        /// <summary>
        /// Raised only when the Value setter sees a value different from the stored one.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion
        #region Implementation - IValueHolder

        /// <summary>
        /// The untyped member unboxes to bool, so assigning null throws NullReferenceException and
        /// any non-bool type throws InvalidCastException.
        /// </summary>
        object IValueHolder.Value
        {
            get
            {
                return ((IValueHolder<bool>)this).Value;
            }
            set
            {
                ((IValueHolder<bool>)this).Value = (bool)value;
            }
        }

        #endregion
        #region Properties - Value

        /// <summary>
        /// Writing this field directly bypasses RenderButtons and ValueChanged.
        /// </summary>
        protected bool mValue;
        public bool Value
        {
            get
            {
                return mValue;
            }
            set
            {
                if (mValue != value)
                {
                    mValue = value;
                    // Icons update before ValueChanged fires, so handlers observe a consistent
                    // view.
                    RenderButtons();
                    ValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        #endregion
        #region Properties - Text

        public string Text
        { 
            get
            {
                return TextView.Text;
            }
            set
            {
                TextView.Text = value;
            }
        }

        #endregion
        #region Properties - ExpandedText

        /// <summary>
        /// The collapsed expand icon depends on whether this text is empty, so a programmatic
        /// change re-renders; user typing does not pass through here.
        /// </summary>
        public string ExpandedText
        { 
            get
            {
                return EditText.Text;
            }
            set
            {
                if (EditText.Text != value)
                {
                    EditText.Text = value;
                    RenderButtons();
                }
            }
        }

        #endregion
        #region Properties - IsExpanded

        protected bool mIsExpanded = false;
        /// <summary>
        /// Only the expand icon changes here; the input's visibility and keyboard are changed only
        /// by the expand button's handler.
        /// </summary>
        public bool IsExpanded
        { 
            get
            {
                return mIsExpanded;
            }
            set
            {
                if (mIsExpanded != value)
                {
                    mIsExpanded = value;
                    RenderButtons();
                }
            }
        }

        #endregion

        #region Properties

        protected TextView TextView { get; set; }

        protected global::Android.Support.Design.Widget.TextInputLayout TextInputLayout { get; set; }

        protected EditText EditText { get; set; }
        protected ImageButton ImageButtonExpand { get; set; }
        protected ImageButton ImageButtonYes { get; set; }
        protected ImageButton ImageButtonNo { get; set; }

        /// <summary>
        /// The expanded icon, plus two collapsed icons chosen by whether a note is present.
        /// </summary>
        protected Drawable ImageButtonExpandExpanded { get; set; }
        protected Drawable ImageButtonExpandUnexpandedWithContent { get; set; }
        protected Drawable ImageButtonExpandUnexpandedWithNoContent { get; set; }

        /// <summary>
        /// Only the check button has icons; its state follows Value.
        /// </summary>
        protected Drawable ImageButtonYesUncheckedDrawable { get; set; }
        protected Drawable ImageButtonYesCheckedDrawable { get; set; }

        #endregion


        #region Constructor

        /// <summary>
        /// Runtime-wrapping constructor; it skips Initialize, so views and drawables stay
        /// unassigned.
        /// </summary>
        public ExpandableCheckView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public ExpandableCheckView(Context context)
            : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public ExpandableCheckView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public ExpandableCheckView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        #endregion

        #region Methods


        #region Initialization

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            // Sets the starting state explicitly before any rendering happens.
            mValue = false;
            bool _buttonsOnLeft = false;
            string _text = string.Empty;
            string _hint = string.Empty;
            // A value of -1 means the attribute was not supplied, and the layout's own styling is
            // kept.
            int _textSize = -1;
            int _textColor = -1;

            if (attrs != null)
            {
                var ta = Context.ObtainStyledAttributes(attrs, Resource.Styleable.ExpandableCheckView);

                // Determine position of buttons (0 = right, 1 = left)
                int btnPos = ta.GetInt(Resource.Styleable.ExpandableCheckView_buttonPosition, 0);
                // Only the value 1 places the buttons on the left; anything else uses the
                // right-hand layout.
                if (btnPos == 1) _buttonsOnLeft = true;

                // GetString returns null for an absent attribute.
                _text = ta.GetString(Resource.Styleable.ExpandableCheckView_android_text);
                _textSize = ta.GetDimensionPixelSize(Resource.Styleable.ExpandableCheckView_android_textSize, -1);
                // Accepts only a color resource reference; a literal color yields -1 and is
                // skipped.
                _textColor = ta.GetResourceId(Resource.Styleable.ExpandableCheckView_android_textColor, -1);
                _hint = ta.GetString(Resource.Styleable.ExpandableCheckView_android_hint);

                // Recycled once all attributes are read; the array is invalid afterwards.
                ta.Recycle();
            }

            if (_buttonsOnLeft == true)
            {
                // Children are attached into this view; both layouts must supply the IDs looked up
                // below.
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.left_major_expandable_check_view, this, true);
            }
            else
            {
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.right_major_expandable_check_view, this, true);
            }
            Orientation = Orientation.Vertical;

            TextView = FindViewById<TextView>(Resource.Id.TextView);
            ImageButtonYes = FindViewById<ImageButton>(Resource.Id.ImageButtonYes);
            ImageButtonNo = FindViewById<ImageButton>(Resource.Id.ImageButtonNo);
            ImageButtonExpand = FindViewById<ImageButton>(Resource.Id.ImageButtonExpand);
            // The typed lookup requires the view with this ID to be a ClearableEditText.
            EditText = FindViewById<ClearableEditText>(Resource.Id.EditText);
            TextInputLayout = FindViewById<global::Android.Support.Design.Widget.TextInputLayout>(Resource.Id.TextInputLayout);

            // Configure and render everything

            TextView.Text = _text;
            if (_textSize != -1) TextView.SetTextSize(ComplexUnitType.Px, _textSize);
            if (_textColor != -1) TextView.SetTextColor(new global::Android.Graphics.Color(global::Android.Support.V4.Content.ContextCompat.GetColor(Context, _textColor)));

            EditText.Hint = _hint;

            ImageButtonYesCheckedDrawable = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_yes_selected);
            ImageButtonYesUncheckedDrawable = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_yes);

            ImageButtonExpandExpanded = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.baseline_expand_less);
            ImageButtonExpandUnexpandedWithContent = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.baseline_insert_comment);
            // A fixed opaque tint marks the icon shown when a note exists.
            ImageButtonExpandUnexpandedWithContent.SetTint((int)global::Android.Graphics.Color.Argb(255, 0xdd, 0xc5, 0x2c));
            ImageButtonExpandUnexpandedWithNoContent = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.baseline_add_comment);

            ImageButtonYes.Click += (sender, eventArgs) =>
            {
                // Each tap inverts the check; the setter then re-renders and raises ValueChanged.
                Value = !Value;
            };
            ImageButtonExpand.Click += (sender, eventArgs) =>
            {
                // Toggles the field, not IsExpanded, because Expand and Collapse render on their
                // own.
                mIsExpanded = !mIsExpanded;
                if (mIsExpanded)
                    Expand();
                else
                    Collapse();
            };

            // The view starts collapsed with the input Gone; rendering comes last so every view
            // and drawable is assigned.
            mIsExpanded = false;
            TextInputLayout.Visibility = ViewStates.Gone;
            RenderButtons();
        }

        /// <summary>
        /// For example, with Value true, expanded, the check shows checked and expand shows the
        /// collapse-arrow icon regardless of the note.
        /// </summary>
        protected void RenderButtons()
        {
            if (Value == true)
            {
                ImageButtonYes.SetImageDrawable(ImageButtonYesCheckedDrawable);
            }
            else
            {
                ImageButtonYes.SetImageDrawable(ImageButtonYesUncheckedDrawable);
            }

            if (IsExpanded)
            {
                ImageButtonExpand.SetImageDrawable(ImageButtonExpandExpanded);
            }
            else
            {
                if (ExpandedText.IsNullOrEmpty())
                    ImageButtonExpand.SetImageDrawable(ImageButtonExpandUnexpandedWithNoContent);
                else
                    ImageButtonExpand.SetImageDrawable(ImageButtonExpandUnexpandedWithContent);
            }
        }

        /// <summary>
        /// Opens the input, focuses it and implicitly requests the soft keyboard.
        /// </summary>
        protected void Expand()
        {
            TextInputLayout.AnimateExpand();
            if (EditText.HasFocus == false)
                EditText.RequestFocus();

            var imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            imm.ShowSoftInput(EditText, ShowFlags.Implicit);

            RenderButtons();
        }

        /// <summary>
        /// Hides the keyboard only if the EditText was focused, clearing focus before using its
        /// window token.
        /// </summary>
        protected void Collapse()
        {
            TextInputLayout.AnimateCollapse();
            if (EditText.HasFocus == true)
            {
                EditText.ClearFocus();
                var imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(EditText.WindowToken, HideSoftInputFlags.None);
            }
            RenderButtons();
        }

        #endregion

        #endregion
    }
}
