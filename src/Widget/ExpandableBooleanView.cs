/*
 * Provides a yes/no/unset answer row with a collapsible note field: two round buttons set a
 * nullable boolean, and a third button opens or closes a text input beneath a label. Initialize
 * reads XML attributes, inflates one of two layouts, looks up the child views by ID, loads every
 * icon once and wires the click handlers. The Value, ExpandedText and IsExpanded setters share one
 * rule: each stores its new state and then calls RenderButtons, so the icons are always recomputed
 * from the current state rather than patched. The expand button drives Expand or Collapse, which
 * show or hide the input and keyboard and then re-render.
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
    /// Implements IValueHolder&lt;bool?&gt;, where null means neither yes nor no is selected.
    /// </summary>
    public class ExpandableBooleanView : LinearLayout, IValueHolder<bool?>
    {
        #region Events

        /// <summary>
        /// Raised only by the Value setter, and only when the value actually changes; changes to
        /// text or expansion do not raise it.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion
        #region Implementation - IValueHolder

        /// <summary>
        /// The untyped interface member routes through the typed Value, so a boxed bool or null
        /// works, while any other type throws InvalidCastException in the setter's cast.
        /// </summary>
        object IValueHolder.Value
        {
            get
            {
                return ((IValueHolder<bool?>)this).Value;
            }
            set
            {
                ((IValueHolder<bool?>)this).Value = (bool?)value;
            }
        }

        #endregion
        #region Properties - Value

        /// <summary>
        /// Writing this field directly skips both RenderButtons and ValueChanged.
        /// </summary>
        protected bool? mValue = null;
        public bool? Value
        {
            get
            {
                return mValue;
            }
            set
            {
                // Nullable comparison treats null as distinct from both true and false, so setting
                // true twice re-renders and raises the event only once.
                if (mValue != value)
                {
                    mValue = value;
                    // Icons are updated before handlers run, so a handler that inspects the view
                    // sees the new state.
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
        /// The note text lives only in the EditText; re-rendering is needed because the collapsed
        /// expand icon depends on whether this text is empty. Text typed by the user does not pass
        /// through this setter, so that icon refreshes on the next RenderButtons call.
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
        /// Changing this property only swaps the expand icon; unlike the expand button it does not
        /// call Expand or Collapse, so the input's visibility, focus and keyboard stay as they
        /// were.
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
        /// Three icons for the expand button: one while expanded, and two while collapsed, chosen
        /// by whether a note exists.
        /// </summary>
        protected Drawable ImageButtonExpandExpanded { get; set; }
        protected Drawable ImageButtonExpandUnexpandedWithContent { get; set; }
        protected Drawable ImageButtonExpandUnexpandedWithNoContent { get; set; }

        /// <summary>
        /// Yes and no each have a checked and unchecked icon; RenderButtons picks one pair from
        /// Value.
        /// </summary>
        protected Drawable ImageButtonYesUncheckedDrawable { get; set; }
        protected Drawable ImageButtonYesCheckedDrawable { get; set; }
        protected Drawable ImageButtonNoUncheckedDrawable { get; set; }
        protected Drawable ImageButtonNoCheckedDrawable { get; set; }

        #endregion


        #region Constructor

        /// <summary>
        /// Used when the runtime wraps an existing Java object; Initialize is not called, so the
        /// child views and drawables are not set up on this path.
        /// </summary>
        public ExpandableBooleanView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        /// <summary>
        /// With no attributes, Initialize keeps its defaults: buttons on the right, empty label and
        /// hint, default text size and color.
        /// </summary>
        public ExpandableBooleanView(Context context)
            : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public ExpandableBooleanView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public ExpandableBooleanView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        #endregion

        #region Methods


        #region Initialization

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            // The value -1 marks text size and color as not supplied, so the defaults from the
            // inflated layout are left in place.
            bool _buttonsOnLeft = false;
            string _text = string.Empty;
            string _hint = string.Empty;
            int _textSize = -1;
            int _textColor = -1;

            if (attrs != null)
            {
                var ta = Context.ObtainStyledAttributes(attrs, Resource.Styleable.ExpandableBooleanView);

                // Determine position of buttons (0 = right, 1 = left)
                int btnPos = ta.GetInt(Resource.Styleable.ExpandableBooleanView_buttonPosition, 0);
                // Any buttonPosition other than 1 keeps the buttons on the right.
                if (btnPos == 1) _buttonsOnLeft = true;

                // GetString returns null when the attribute is absent, replacing the empty-string
                // default.
                _text = ta.GetString(Resource.Styleable.ExpandableBooleanView_android_text);
                // Read as whole pixels, which is why SetTextSize later uses the Px unit.
                _textSize = ta.GetDimensionPixelSize(Resource.Styleable.ExpandableBooleanView_android_textSize, -1);
                // Only a color resource reference yields an ID here; a literal color value falls
                // back to -1 and is ignored.
                _textColor = ta.GetResourceId(Resource.Styleable.ExpandableBooleanView_android_textColor, -1);
                _hint = ta.GetString(Resource.Styleable.ExpandableBooleanView_android_hint);

                // The TypedArray is returned to the system pool, so it must not be read after this
                // point.
                ta.Recycle();
            }

            if (_buttonsOnLeft == true)
            {
                // With attachToRoot true the layout's children are added into this LinearLayout.
                // Both layouts must define the same view IDs that are looked up below.
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.left_major_expandable_boolean_view, this, true);
            }
            else
            {
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.right_major_expandable_boolean_view, this, true);
            }
            Orientation = Orientation.Vertical;

            TextView = FindViewById<TextView>(Resource.Id.TextView);
            ImageButtonYes = FindViewById<ImageButton>(Resource.Id.ImageButtonYes);
            ImageButtonNo = FindViewById<ImageButton>(Resource.Id.ImageButtonNo);
            ImageButtonExpand = FindViewById<ImageButton>(Resource.Id.ImageButtonExpand);
            // The view with this ID must be a ClearableEditText, or the typed lookup fails.
            EditText = FindViewById<ClearableEditText>(Resource.Id.EditText);
            TextInputLayout = FindViewById<global::Android.Support.Design.Widget.TextInputLayout>(Resource.Id.TextInputLayout);

            // Configure and render everything

            TextView.Text = _text;
            if (_textSize != -1) TextView.SetTextSize(ComplexUnitType.Px, _textSize);
            // The stored resource ID is resolved to a color integer for the current theme before
            // it is applied.
            if (_textColor != -1) TextView.SetTextColor(new global::Android.Graphics.Color(global::Android.Support.V4.Content.ContextCompat.GetColor(Context, _textColor)));

            EditText.Hint = _hint;

            ImageButtonYesCheckedDrawable = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_yes_selected);
            ImageButtonYesUncheckedDrawable = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_yes);
            ImageButtonNoCheckedDrawable = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_no_selected);
            ImageButtonNoUncheckedDrawable = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_no);

            ImageButtonExpandExpanded = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.baseline_expand_less);
            ImageButtonExpandUnexpandedWithContent = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.baseline_insert_comment);
            // The with-content icon gets a fixed opaque tint so it looks different from the
            // no-content icon.
            ImageButtonExpandUnexpandedWithContent.SetTint((int)global::Android.Graphics.Color.Argb(255, 0xdd, 0xc5, 0x2c));
            ImageButtonExpandUnexpandedWithNoContent = global::Android.Support.V4.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.baseline_add_comment);

            // A second tap clears the choice: null or false becomes true, and true becomes null.
            ImageButtonYes.Click += (sender, eventArgs) =>
            {
                if (Value == true)
                {
                    Value = null;
                }
                else
                {
                    Value = true;
                }
            };
            // Mirrors the yes button: null or true becomes false, and false becomes null.
            ImageButtonNo.Click += (sender, eventArgs) =>
            {
                if (Value == false)
                {
                    Value = null;
                }
                else
                {
                    Value = false;
                }
            };
            // Flips the backing field rather than IsExpanded, so the setter's render is skipped;
            // Expand and Collapse each call RenderButtons themselves.
            ImageButtonExpand.Click += (sender, eventArgs) =>
            {
                mIsExpanded = !mIsExpanded;
                if (mIsExpanded)
                    Expand();
                else
                    Collapse();
            };

            // Starts collapsed with the input removed from layout; RenderButtons runs last because
            // it needs every view and drawable assigned above.
            mIsExpanded = false;
            TextInputLayout.Visibility = ViewStates.Gone;
            RenderButtons();
        }

        /// <summary>
        /// For example, with Value false, collapsed and note "abc", the yes button is unchecked, no
        /// is checked, and expand shows the tinted comment icon.
        /// </summary>
        protected void RenderButtons()
        {
            if (Value == null)
            {
                ImageButtonYes.SetImageDrawable(ImageButtonYesUncheckedDrawable);
                ImageButtonNo.SetImageDrawable(ImageButtonNoUncheckedDrawable);
            }
            else if (Value == true)
            {
                ImageButtonYes.SetImageDrawable(ImageButtonYesCheckedDrawable);
                ImageButtonNo.SetImageDrawable(ImageButtonNoUncheckedDrawable);
            }
            else if (Value == false)
            {
                ImageButtonYes.SetImageDrawable(ImageButtonYesUncheckedDrawable);
                ImageButtonNo.SetImageDrawable(ImageButtonNoCheckedDrawable);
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
        /// Opens the input, gives it focus and asks for the soft keyboard, so the user can type at
        /// once.
        /// </summary>
        protected void Expand()
        {
            TextInputLayout.AnimateExpand();
            if (EditText.HasFocus == false)
                EditText.RequestFocus();

            var imm = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            // An implicit request means the user did not explicitly ask for the keyboard.
            imm.ShowSoftInput(EditText, ShowFlags.Implicit);

            RenderButtons();
        }

        /// <summary>
        /// The keyboard is hidden only if the EditText had focus. Focus is cleared first, and the
        /// EditText's window token identifies which window's input to close.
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
