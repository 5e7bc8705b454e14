/*
 * A three-state yes/no input: a ConstraintLayout that inflates one of two layouts holding a label,
 * a yes image button and a no image button, and keeps a nullable bool where null means neither is
 * chosen. Initialize reads the XML attributes, inflates the layout and finds the children. It then
 * loads the four drawables, and only after that calls RenderButtons, which needs both the buttons
 * and the drawables. Button clicks and outside code both go through the Value setter. When the
 * value actually changes, the setter stores it, redraws the buttons and raises ValueChanged, in
 * that order.
 */
using System;
using System.Text;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.Constraints;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Interop;
using Universal.Common.Forms;

namespace Universal.Android.Widget
{
    public class BooleanView
        : ConstraintLayout, IValueHolder<Nullable<bool>>
    {
        #region Attributes

        /// <summary>
        /// Starts as null, so a new view shows both buttons unchecked.
        /// </summary>
        protected Nullable<Boolean> mValue;
        /// <summary>
        /// Untyped access for IValueHolder callers: null and a boxed bool convert, and any other
        /// type throws InvalidCastException on the cast.
        /// </summary>
        object IValueHolder.Value { get => this.Value; set => this.Value = (Nullable<bool>)value; }

        #endregion Attributes

        #region Properties

        public event EventHandler ValueChanged;
        public Nullable<Boolean> Value
        {
            get => this.mValue;
            set
            {
                // Setting the same value again, for example null to null or true to true, does
                // nothing: no redraw and no ValueChanged.
                if (this.mValue != value)
                {
                    var oldValue = this.mValue;
                    this.mValue = value;
                    // The redraw comes before the event, so handlers that look at the buttons see
                    // the new state.
                    this.RenderButtons();
                    this.ValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Passes straight through to the inner TextView, so it only works after Initialize has
        /// found that view.
        /// </summary>
        public String Text { get => this.TextView.Text; set => this.TextView.Text = value; }

        protected TextView TextView { get; set; }
        protected ImageButton ImageButtonYes { get; set; }
        protected ImageButton ImageButtonNo { get; set; }
        protected Drawable ImageButtonYesUncheckedDrawable { get; set; }
        protected Drawable ImageButtonYesCheckedDrawable { get; set; }
        protected Drawable ImageButtonNoUncheckedDrawable { get; set; }
        protected Drawable ImageButtonNoCheckedDrawable { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Used by the Xamarin runtime to wrap an existing Java object. It skips Initialize, so
        /// this path does not set up the child views or the drawables.
        /// </summary>
        public BooleanView(
            IntPtr handle,
            JniHandleOwnership transfer
        ) : base(handle, transfer)
        {
        }

        public BooleanView(
            Context context
        ) : base(context)
        {
            this.Initialize(context, null, 0, 0);
        }

        public BooleanView(
            Context context,
            IAttributeSet attrs
        ) : base(context, attrs)
        {
            this.Initialize(context, attrs, 0, 0);
        }

        public BooleanView(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr
        ) : base(context, attrs, defStyleAttr)
        {
            this.Initialize(context, attrs, defStyleAttr, 0);
        }

        private void Initialize(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr,
            int defStyleRes
        )
        {
            // A value of -1 means not set in XML and leaves the layout's own text size or colour
            // in place; false selects the right_major layout.
            var buttonPosition = false;
            var text = String.Empty;
            var textSize = -1;
            var textColor = -1;
            if (attrs != null)
            {
                TypedArray styledAttributes = this.Context.ObtainStyledAttributes(
                    attrs,
                    Resource.Styleable.BooleanView
                );
                // Only the value 1 chooses the left_major layout; 0, an unset attribute or any
                // other number keeps the right_major one.
                if (styledAttributes.GetInt(Resource.Styleable.BooleanView_buttonPosition, 0) == 1)
                {
                    buttonPosition = true;
                }
                text = styledAttributes.GetString(Resource.Styleable.BooleanView_android_text);
                // Converts the dimension to whole pixels, which is why SetTextSize below uses Px;
                // for example, 16sp at a font scale of 2 gives 32.
                textSize = styledAttributes.GetDimensionPixelSize(Resource.Styleable.BooleanView_android_textSize, -1);
                // GetResourceId returns -1 unless the attribute refers to a resource, so only a
                // colour given as a resource reference is applied below, resolved through
                // ContextCompat.GetColor.
                textColor = styledAttributes.GetResourceId(Resource.Styleable.BooleanView_android_textColor, -1);
                // The TypedArray must be recycled once read; every value needed is already copied
                // into locals.
                styledAttributes.Recycle();
            }

            if (buttonPosition)
            {
                // Both layouts must contain views with the ids TextView, ImageButtonYes and
                // ImageButtonNo. The inflated children are attached to this view itself, so the
                // lookups below find them with the same ids either way.
                View view = LayoutInflater.FromContext(this.Context).Inflate(
                    layoutId: Resource.Layout.left_major_boolean_view,
                    root: this,
                    attachToRoot: true
                );
            }
            else
            {
                View view = LayoutInflater.FromContext(this.Context).Inflate(
                    layoutId: Resource.Layout.right_major_boolean_view,
                    root: this,
                    attachToRoot: true
                );
            }

            this.TextView = this.FindViewById<TextView>(Resource.Id.TextView);
            this.ImageButtonYes = this.FindViewById<ImageButton>(Resource.Id.ImageButtonYes);
            this.ImageButtonNo = this.FindViewById<ImageButton>(Resource.Id.ImageButtonNo);

            this.TextView.Text = text;
            if (textSize != -1)
            {
                this.TextView.SetTextSize(ComplexUnitType.Px, textSize);
            }
            if (textColor != -1)
            {
                this.TextView.SetTextColor(new global::Android.Graphics.Color(ContextCompat.GetColor(this.Context, textColor)));
            }

            this.ImageButtonYesCheckedDrawable = ContextCompat.GetDrawable(
                context: this.Context,
                id: Resource.Drawable.round_button_yes_selected
            );
            this.ImageButtonYesUncheckedDrawable = ContextCompat.GetDrawable(
                context: this.Context,
                id: Resource.Drawable.round_button_yes
            );
            this.ImageButtonNoCheckedDrawable = ContextCompat.GetDrawable(
                context: this.Context,
                id: Resource.Drawable.round_button_no_selected
            );
            this.ImageButtonNoUncheckedDrawable = ContextCompat.GetDrawable(
                context: this.Context,
                id: Resource.Drawable.round_button_no
            );

            // Draws the initial state, which is both buttons unchecked because the value is still
            // null.
            this.RenderButtons();

            // Yes toggles between true and null: null or false becomes true, and true becomes
            // null.
            this.ImageButtonYes.Click += (sender, eventArgs) =>
            {
                var oldValue = this.Value;
                if (oldValue == true)
                {
                    var newValue = (Nullable<bool>)null;
                    this.Value = newValue;
                }
                else
                {
                    var newValue = (Nullable<bool>)true;
                    this.Value = newValue;
                }
            };

            // No mirrors Yes, toggling between false and null: null or true becomes false, and
            // false becomes null.
            this.ImageButtonNo.Click += (sender, eventArgs) =>
            {
                var oldValue = this.Value;
                if (oldValue == false)
                {
                    var newValue = (Nullable<bool>)null;
                    this.Value = newValue;
                }
                else
                {
                    var newValue = (Nullable<bool>)false;
                    this.Value = newValue;
                }
            };
        }
        #endregion Constructors

        #region Helpers

        /// <summary>
        /// Each branch sets both buttons, so an image checked earlier is always replaced. Null
        /// clears both, true checks only Yes and false checks only No.
        /// </summary>
        protected void RenderButtons()
        {
            if (this.Value == null)
            {
                this.ImageButtonYes.SetImageDrawable(this.ImageButtonYesUncheckedDrawable);
                this.ImageButtonNo.SetImageDrawable(this.ImageButtonNoUncheckedDrawable);
            }
            else if (this.Value == true)
            {
                this.ImageButtonYes.SetImageDrawable(this.ImageButtonYesCheckedDrawable);
                this.ImageButtonNo.SetImageDrawable(this.ImageButtonNoUncheckedDrawable);
            }
            else if (this.Value == false)
            {
                this.ImageButtonYes.SetImageDrawable(this.ImageButtonYesUncheckedDrawable);
                this.ImageButtonNo.SetImageDrawable(this.ImageButtonNoCheckedDrawable);
            }
        }

        #endregion Helpers
    }
}
