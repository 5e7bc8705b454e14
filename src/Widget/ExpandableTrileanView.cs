/*
 * Shows a label with three round toggle buttons that hold a nullable Trilean answer (Yes, No,
 * N/A), plus an expand button that reveals a text field for a free-text note. The Value,
 * ExpandedText and IsExpanded setters, the button click handlers and Expand/Collapse all end in
 * RenderButtons, which redraws every button from the current state. Initialize reads the XML
 * attributes, inflates one of two layouts, looks up the child views and loads the drawables. It
 * must run before any setter is used, because RenderButtons reads those views and drawables.
 */
namespace Universal.Android.Widget
{
    using System;
    using global::Android.Animation;
    using global::Android.Content;
    using global::Android.Content.Res;
    using global::Android.Graphics.Drawables;
    using global::Android.Support.Design.Widget;
    using global::Android.Support.V4.Content;
    using global::Android.Views;
    using global::Android.Views.Animations;
    using global::Android.Views.InputMethods;
    using global::Android.Widget;
    using Universal.Android.Extensions;
    using Universal.Common.Extensions;
    using Universal.Common.Forms;

    /// <summary>
    /// A null Value means no answer has been picked. Exactly one of the three value buttons shows
    /// its checked drawable when Value is set.
    /// </summary>
    public class ExpandableTrileanView : LinearLayout, IValueHolder<Trilean?>, IValueHolder
    {
        #region Protected Fields - Value Backers

        /// <summary>
        /// Backs Value. Write it only through the property, so the buttons are redrawn and
        /// ValueChanged is raised.
        /// </summary>
        protected Trilean? mValue;

        /// <summary>
        /// Backs IsExpanded. The expand click handler flips this field directly, so it can change
        /// without the IsExpanded setter running.
        /// </summary>
        protected Boolean mIsExpanded;

        #endregion Protected Fields - Value Backers

        #region Explicit Interface Implementations

        /// <summary>
        /// Untyped access for code that only knows IValueHolder. Setting unboxes through a cast, so
        /// null clears the value and an object that is not a boxed Trilean throws
        /// InvalidCastException.
        /// </summary>
        Object IValueHolder.Value
        {
            get
            {
                return ((IValueHolder<Trilean?>)this).Value;
            }
            set
            {
                ((IValueHolder<Trilean?>)this).Value = (Trilean?)value;
            }
        }

        #endregion Explicit Interface Implementations

        #region Public Events

        /// <summary>
        /// Raised only after a real change of Value, once the buttons have been redrawn. Assigning
        /// the current value again raises nothing.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion Public Events

        #region Public Properties - Values

        public Trilean? Value
        {
            get
            {
                return this.mValue;
            }
            set
            {
                Trilean? lOldValue = this.mValue;

                // The comparison is on the nullable value. Null to True counts as a change, and
                // null to null does not.
                if (lOldValue != value)
                {
                    Trilean? lNewValue = this.mValue = value;

                    this.RenderButtons();

                    this.ValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        public String Text
        {
            get
            {
                return this.TextView.Text;
            }
            set
            {
                this.TextView.Text = value;
            }
        }

        /// <summary>
        /// Reads and writes the note typed in the text field. Typing in the field does not redraw
        /// the expand icon; only a later render, such as the one in Collapse, picks up the new
        /// content.
        /// </summary>
        public String ExpandedText
        {
            get
            {
                return this.EditText.Text;
            }
            set
            {
                if (this.EditText.Text != value)
                {
                    this.EditText.Text = value;

                    // Redrawn so the collapsed expand icon switches between its empty and
                    // with-content drawables.
                    this.RenderButtons();
                }
            }
        }

        /// <summary>
        /// Setting this only redraws the expand icon. It does not run the Expand or Collapse
        /// animation, show or hide the field, or move focus.
        /// </summary>
        public Boolean IsExpanded
        {
            get
            {
                return this.mIsExpanded;
            }
            set
            {
                Boolean lOldValue = this.mIsExpanded;

                if (lOldValue != value)
                {
                    Boolean lNewValue = this.mIsExpanded = value;

                    this.RenderButtons();
                }
            }
        }

        #endregion Public Properties - Values

        #region Protected Properties - Views

        /// <summary>
        /// The views below are assigned in Initialize from the inflated layout. They are null for
        /// an instance made through the handle constructor.
        /// </summary>
        protected TextView TextView { get; set; }

        protected TextInputLayout TextInputLayout { get; set; }

        protected EditText EditText { get; set; }

        protected ImageButton ImageButtonExpand { get; set; }

        protected ImageButton ImageButtonYes { get; set; }

        protected ImageButton ImageButtonNo { get; set; }

        protected ImageButton ImageButtonNA { get; set; }

        #endregion Protected Properties - Views

        #region ImageButtonExpand Drawables

        /// <summary>
        /// Expand icon drawables. The first is used while expanded, and the other two while
        /// collapsed, chosen by whether ExpandedText is empty.
        /// </summary>
        protected Drawable ImageButtonExpandExpanded { get; set; }

        protected Drawable ImageButtonExpandUnexpandedWithContent { get; set; }

        protected Drawable ImageButtonExpandUnexpandedWithNoContent { get; set; }

        #endregion ImageButtonExpand Drawables

        #region ImageButtonYes Drawables

        protected Drawable ImageButtonYesUncheckedDrawable { get; set; }

        protected Drawable ImageButtonYesCheckedDrawable { get; set; }

        #endregion ImageButtonYes Drawables

        #region ImageButtonNo Drawables

        protected Drawable ImageButtonNoUncheckedDrawable { get; set; }

        protected Drawable ImageButtonNoCheckedDrawable { get; set; }

        #endregion ImageButtonNo Drawables

        #region ImageButtonNA Drawables

        protected Drawable ImageButtonNAUncheckedDrawable { get; set; }

        protected Drawable ImageButtonNACheckedDrawable { get; set; }

        #endregion ImageButtonNA Drawables

        #region Constructors

        /// <summary>
        /// Used by the Xamarin runtime to wrap an existing Java peer. It skips Initialize, so none
        /// of the views or drawables are set up.
        /// </summary>
        public ExpandableTrileanView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
            // Leave Empty
        }

        public ExpandableTrileanView(Context context) : base(context)
        {
            // Initialize
            this.Initialize(context, null, 0, 0);
        }

        public ExpandableTrileanView(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            // Initialize
            this.Initialize(context, attrs, 0, 0);
        }

        public ExpandableTrileanView(Context context, global::Android.Util.IAttributeSet attrs, Int32 defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            // Initialize
            this.Initialize(context, attrs, defStyleAttr, 0);
        }

        #endregion Constructors

        #region Initialize Function

        /// <summary>
        /// defStyleAttr and defStyleRes are accepted but not passed to ObtainStyledAttributes here.
        /// -1 marks text size and color as not given in XML, so the TextView keeps its layout
        /// defaults.
        /// </summary>
        private void Initialize(Context context, global::Android.Util.IAttributeSet attrs, Int32 defStyleAttr, Int32 defStyleRes)
        {
            // Local Variables
            Boolean lButtonLeft = false;
            // Attributes absent from XML may come back as null from GetString, replacing these
            // empty defaults.
            String  lText       = String.Empty;
            String  lHint       = String.Empty;
            // Text color is kept as a color resource id, not a color value, and is resolved
            // through ContextCompat.GetColor later.
            Int32   lTextSize   = -1;
            Int32   lTextColor  = -1;

            // Is there an attributeSet?
            if (attrs != null)
            {
                // Local Variables
                TypedArray lTypedArray = this.Context.ObtainStyledAttributes(attrs, Resource.Styleable.ExpandableTrileanView);

                // Determine Which Layout To Use
                if (lTypedArray.GetInt(Resource.Styleable.ExpandableTrileanView_buttonPosition, 0) == 1)
                    lButtonLeft = true;

                // Text
                lText = lTypedArray.GetString(Resource.Styleable.ExpandableTrileanView_android_text);

                // TextSize
                lTextSize = lTypedArray.GetDimensionPixelSize(Resource.Styleable.ExpandableTrileanView_android_textSize, -1);

                // TextColor
                lTextColor = lTypedArray.GetResourceId(Resource.Styleable.ExpandableTrileanView_android_textColor, -1);

                // Hint
                lHint = lTypedArray.GetString(Resource.Styleable.ExpandableTrileanView_android_hint);

                // Recycle
                lTypedArray.Recycle();
            }

            // Inflate Layout
            if (lButtonLeft)
                LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.left_major_expandable_trilean_view, this, true);
            else
                LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.right_major_expandable_trilean_view, this, true);

            // Set Orientation
            this.Orientation = Orientation.Vertical;

            // Set Views
            this.TextView = this.FindViewById<TextView>(Resource.Id.TextView);

            // Both layout variants must contain these ids, or the later calls on these properties
            // throw NullReferenceException.
            this.ImageButtonYes = this.FindViewById<ImageButton>(Resource.Id.ImageButtonYes);
            this.ImageButtonNo  = this.FindViewById<ImageButton>(Resource.Id.ImageButtonNo);
            this.ImageButtonNA  = this.FindViewById<ImageButton>(Resource.Id.ImageButtonNA);

            this.ImageButtonExpand  = this.FindViewById<ImageButton>(Resource.Id.ImageButtonExpand);

            // The view is looked up as ClearableEditText but stored as a plain EditText. Only base
            // EditText members are used afterwards.
            this.EditText = this.FindViewById<ClearableEditText>(Resource.Id.EditText);
            this.TextInputLayout  = this.FindViewById<TextInputLayout>(Resource.Id.TextInputLayout);

            // Modify Views
            this.TextView.Text = lText;
            
            // The size comes from GetDimensionPixelSize, so it is applied in Px to avoid scaling
            // it a second time.
            if (lTextSize != -1)
                this.TextView.SetTextSize(global::Android.Util.ComplexUnitType.Px, lTextSize);

            // Here a color resource id is turned into an ARGB int, then into a Color.
            if (lTextColor != -1)
                this.TextView.SetTextColor(new global::Android.Graphics.Color(ContextCompat.GetColor(this.Context, lTextColor)));

            // The hint goes on the inner EditText, not the TextInputLayout.
            this.EditText.Hint = lHint;

            // Modify Drawables
            this.ImageButtonYesCheckedDrawable      = ContextCompat.GetDrawable(this.Context, Resource.Drawable.round_button_yes_selected);
            // Each value button has a checked and an unchecked drawable. RenderButtons swaps
            // between them instead of using a view selection state.
            this.ImageButtonYesUncheckedDrawable    = ContextCompat.GetDrawable(this.Context, Resource.Drawable.round_button_yes);

            this.ImageButtonNoCheckedDrawable       = ContextCompat.GetDrawable(this.Context, Resource.Drawable.round_button_no_selected);
            this.ImageButtonNoUncheckedDrawable     = ContextCompat.GetDrawable(this.Context, Resource.Drawable.round_button_no);

            this.ImageButtonNACheckedDrawable       = ContextCompat.GetDrawable(this.Context, Resource.Drawable.round_button_na_selected);
            this.ImageButtonNAUncheckedDrawable     = ContextCompat.GetDrawable(this.Context, Resource.Drawable.round_button_na);

            this.ImageButtonExpandExpanded                  = ContextCompat.GetDrawable(this.Context, Resource.Drawable.baseline_expand_less);
            this.ImageButtonExpandUnexpandedWithContent     = ContextCompat.GetDrawable(this.Context, Resource.Drawable.baseline_insert_comment);
            // The with-content comment icon gets a fixed, fully opaque tint. This sets it apart
            // from the untinted add-comment icon shown when the note is empty.
            this.ImageButtonExpandUnexpandedWithContent.SetTint((Int32)global::Android.Graphics.Color.Argb(255, 221, 197, 44));
            this.ImageButtonExpandUnexpandedWithNoContent   = ContextCompat.GetDrawable(this.Context, Resource.Drawable.baseline_add_comment);

            // Attach Event Handlers
            this.ImageButtonYes.Click += delegate (Object sender, EventArgs eventArgs)
            {
                // Toggling
                if (this.Value == Trilean.True)
                    this.Value = null;
                else
                    this.Value = Trilean.True;
            };
            // Same toggle rule as Yes. If No is current, tapping it clears to null; otherwise it
            // selects False. From True, a tap on No gives False directly.
            this.ImageButtonNo.Click += delegate (Object sender, EventArgs eventArgs)
            {
                // Toggling
                if (this.Value == Trilean.False)
                    this.Value = null;
                else
                    this.Value = Trilean.False;
            };
            // Tapping N/A selects Indeterminate, or clears to null if Indeterminate is already
            // selected.
            this.ImageButtonNA.Click += delegate (Object sender, EventArgs eventArgs)
            {
                // Toggling
                if (this.Value == Trilean.Indeterminate)
                    this.Value = null;
                else
                    this.Value = Trilean.Indeterminate;
            };
            // The flag is flipped before Expand or Collapse is called, so the RenderButtons call
            // inside them already sees the new state and picks the matching icon.
            this.ImageButtonExpand.Click += delegate(Object sender, EventArgs eventArgs)
            {
                // Toggle
                this.mIsExpanded = !this.mIsExpanded;

                if (this.mIsExpanded)
                    this.Expand();
                else
                    this.Collapse();
            };

            // Modify Values
            this.mIsExpanded = false;

            // Together with mIsExpanded being false, this starts the view collapsed with the note
            // field hidden.
            this.TextInputLayout.Visibility = ViewStates.Gone;
            
            // Render Buttons
            this.RenderButtons();
        }

        #endregion Initialize Function

        #region Protected Methods

        /// <summary>
        /// The value buttons are drawn from Value, and the expand icon from mIsExpanded, then from
        /// whether ExpandedText is null or empty. Example: Value False, collapsed, note "late"
        /// gives No checked, Yes and N/A unchecked, and the tinted with-content icon.
        /// </summary>
        protected void RenderButtons()
        {
            // Value Buttons
            if (this.Value == null)
            {
                this.ImageButtonYes.SetImageDrawable(this.ImageButtonYesUncheckedDrawable);

                this.ImageButtonNo.SetImageDrawable(this.ImageButtonNoUncheckedDrawable);

                this.ImageButtonNA.SetImageDrawable(this.ImageButtonNAUncheckedDrawable);
            }
            else if (this.Value == Trilean.True)
            {
                this.ImageButtonYes.SetImageDrawable(this.ImageButtonYesCheckedDrawable);

                this.ImageButtonNo.SetImageDrawable(this.ImageButtonNoUncheckedDrawable);

                this.ImageButtonNA.SetImageDrawable(this.ImageButtonNAUncheckedDrawable);
            }
            else if (this.Value == Trilean.False)
            {
                this.ImageButtonYes.SetImageDrawable(this.ImageButtonYesUncheckedDrawable);

                this.ImageButtonNo.SetImageDrawable(this.ImageButtonNoCheckedDrawable);

                this.ImageButtonNA.SetImageDrawable(this.ImageButtonNAUncheckedDrawable);
            }
            else if (this.Value == Trilean.Indeterminate)
            {
                this.ImageButtonYes.SetImageDrawable(this.ImageButtonYesUncheckedDrawable);

                this.ImageButtonNo.SetImageDrawable(this.ImageButtonNoUncheckedDrawable);

                this.ImageButtonNA.SetImageDrawable(this.ImageButtonNACheckedDrawable);
            }

            // Expansion Buttons
            if (this.mIsExpanded)
                this.ImageButtonExpand.SetImageDrawable(this.ImageButtonExpandExpanded);
            else if (this.ExpandedText.IsNullOrEmpty())
                this.ImageButtonExpand.SetImageDrawable(this.ImageButtonExpandUnexpandedWithNoContent);
            else
                this.ImageButtonExpand.SetImageDrawable(this.ImageButtonExpandUnexpandedWithContent);
        }

        /// <summary>
        /// Animates the note field in, gives it focus if it lacks focus, and asks for the soft
        /// keyboard. The Implicit flag lets the system decline to show the keyboard.
        /// </summary>
        protected void Expand()
        {
            // Set Expanded Animation
            this.TextInputLayout.AnimateExpand();

            // Did It Have Focus Before?
            if (!this.EditText.HasFocus)
                this.EditText.RequestFocus();

            // The keyboard request goes after focus, since ShowSoftInput targets the EditText that
            // should now be focused.
            InputMethodManager lInputMethodManager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
            lInputMethodManager.ShowSoftInput(this.EditText, ShowFlags.Implicit);
            
            // Render Buttons
            this.RenderButtons();
        }

        /// <summary>
        /// Animates the note field away and redraws, so a note typed while expanded now shows the
        /// with-content icon.
        /// </summary>
        protected void Collapse()
        {
            // Set Unexpanded Animation
            this.TextInputLayout.AnimateCollapse();

            // Take Away Focus
            if (this.EditText.HasFocus)
            {
                // Clearing focus alone does not close the keyboard, so it is hidden explicitly
                // using the EditText's window token.
                this.EditText.ClearFocus();
                InputMethodManager lInputMethodManager = (InputMethodManager)Context.GetSystemService(Context.InputMethodService);
                var windowToken = this.EditText.WindowToken;
                lInputMethodManager.HideSoftInputFromWindow(windowToken, 0);
            }

            // Render Buttons
            this.RenderButtons();
        }

        #endregion Protected Methods
    }
}
