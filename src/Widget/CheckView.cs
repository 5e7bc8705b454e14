/*
 * A two-state check input built like the yes/no view: a ConstraintLayout that inflates a
 * left_major or right_major layout with a label and image buttons, and keeps a plain bool.
 * Initialize reads the XML attributes, inflates the layout, finds the children, loads the checked
 * and unchecked yes drawables and then renders. Only the Yes button gets a click handler, and it
 * flips the value through the Value setter. On a real change, the setter stores the value, redraws
 * and raises ValueChanged, in that order.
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
    public class CheckView
        : ConstraintLayout, IValueHolder<Boolean>
    {
        #region Attributes

        protected Boolean mValue;
        /// <summary>
        /// Untyped access for IValueHolder callers. Unboxing requires a boxed bool, so null throws
        /// NullReferenceException and any other type throws InvalidCastException.
        /// </summary>
        object IValueHolder.Value { get => this.Value; set => this.Value = (Boolean)value; }

        #endregion Attributes

        #region Properties

        public event EventHandler ValueChanged;
        public Boolean Value
        {
            get => this.mValue;
            set
            {
                // Assigning the current value again does nothing, so ValueChanged fires only on
                // false to true or true to false.
                if (this.mValue != value)
                {
                    var oldValue = this.mValue;
                    this.mValue = value;
                    this.RenderButtons();
                    this.ValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Forwards to the inner TextView, which exists once Initialize has run.
        /// </summary>
        public String Text { get => this.TextView.Text; set => this.TextView.Text = value; }

        protected TextView TextView { get; set; }
        protected ImageButton ImageButtonYes { get; set; }
        protected ImageButton ImageButtonNo { get; set; }
        protected Drawable ImageButtonYesUncheckedDrawable { get; set; }
        protected Drawable ImageButtonYesCheckedDrawable { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Runtime wrapping constructor for an existing Java object; Initialize is not called on
        /// this path.
        /// </summary>
        public CheckView(
            IntPtr handle,
            JniHandleOwnership transfer
        ) : base(handle, transfer)
        {
        }

        public CheckView(
            Context context
        ) : base(context)
        {
            this.Initialize(context, null, 0, 0);
        }

        public CheckView(
            Context context,
            IAttributeSet attrs
        ) : base(context, attrs)
        {
            this.Initialize(context, attrs, 0, 0);
        }

        public CheckView(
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
            // This is already the default for bool; it is set here so the first RenderButtons
            // shows the unchecked image.
            this.mValue = false;
            var buttonPosition = false;
            var text = String.Empty;
            var textSize = -1;
            var textColor = -1;
            if (attrs != null)
            {
                TypedArray styledAttributes = this.Context.ObtainStyledAttributes(
                    attrs,
                    Resource.Styleable.CheckView
                );
                // The value 1 picks the left_major layout; anything else, including an unset
                // attribute, picks the right_major one.
                if (styledAttributes.GetInt(Resource.Styleable.CheckView_buttonPosition, 0) == 1)
                {
                    buttonPosition = true;
                }
                text = styledAttributes.GetString(Resource.Styleable.CheckView_android_text);
                textSize = styledAttributes.GetDimensionPixelSize(Resource.Styleable.CheckView_android_textSize, -1);
                // Only a resource reference yields an id here; a literal colour gives -1, which
                // leaves the layout's colour.
                textColor = styledAttributes.GetResourceId(Resource.Styleable.CheckView_android_textColor, -1);
                styledAttributes.Recycle();
            }

            if (buttonPosition)
            {
                View view = LayoutInflater.FromContext(this.Context).Inflate(
                    layoutId: Resource.Layout.left_major_check_view,
                    root: this,
                    attachToRoot: true
                );
            }
            else
            {
                View view = LayoutInflater.FromContext(this.Context).Inflate(
                    layoutId: Resource.Layout.right_major_check_view,
                    root: this,
                    attachToRoot: true
                );
            }

            // Both layouts must provide these ids; the inflate call above attached the children to
            // this view.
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

            // Both yes drawables are loaded before RenderButtons, which chooses between them.
            this.ImageButtonYesCheckedDrawable = ContextCompat.GetDrawable(
                context: this.Context,
                id: Resource.Drawable.round_button_yes_selected
            );
            this.ImageButtonYesUncheckedDrawable = ContextCompat.GetDrawable(
                context: this.Context,
                id: Resource.Drawable.round_button_yes
            );

            this.RenderButtons();

            // Each tap inverts the value, so the setter always sees a change and always raises
            // ValueChanged.
            this.ImageButtonYes.Click += (sender, eventArgs) =>
            {
                this.Value = !(this.Value);
            };
        }
        #endregion Constructors

        #region Helpers

        protected void RenderButtons()
        {
            // Only the Yes button's image shows the state: the checked drawable for true, the
            // unchecked one for false.
            if (this.Value)
            {
                this.ImageButtonYes.SetImageDrawable(this.ImageButtonYesCheckedDrawable);
            }
            else
            {
                this.ImageButtonYes.SetImageDrawable(this.ImageButtonYesUncheckedDrawable);
            }
        }

        #endregion Helpers
    }
}
