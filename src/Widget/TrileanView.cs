/*
 * A labelled yes/no/not-applicable selector that holds a nullable Trilean. It has a TextView and
 * three ImageButtons, inflated from one of two layouts. Each button selects its value or, if that
 * value is already selected, clears Value back to null, so at most one button shows its checked
 * image. The Value setter repaints through RenderButtons and raises ValueChanged only on a real
 * change. The non-generic IValueHolder member forwards to the typed Value, so callers using either
 * interface share one state.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.Constraints;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using Universal.Common.Forms;

namespace Universal.Android.Widget
{
    public class TrileanView : ConstraintLayout, IValueHolder<Trilean?>, IValueHolder
    {
        protected Trilean? mValue;

        object IValueHolder.Value
        {
            get
            {
                // Reads through the typed interface, so the result is the boxed nullable Trilean,
                // or null when nothing is selected.
                return ((IValueHolder<Trilean?>)this).Value;
            }
            // The cast unboxes: null clears the selection, a boxed Trilean selects it, and an
            // object of any other type throws InvalidCastException.
            set
            {
                ((IValueHolder<Trilean?>)this).Value = (Trilean?)value;
            }
        }

        public event EventHandler ValueChanged;

        public Trilean? Value
        {
            get
            {
                return mValue;
            }
            set
            {
                // Nullable comparison treats null and null as equal, so selecting the current
                // value again, or clearing an empty view, does nothing.
                if (mValue != value)
                {
                    mValue = value;

                    // Repainting happens before ValueChanged, so handlers see the buttons already
                    // matching the new value.
                    RenderButtons();

                    ValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }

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

        protected TextView TextView
        {
            get;
            set;
        }

        protected ImageButton ImageButtonYes
        {
            get;
            set;
        }

        protected ImageButton ImageButtonNo
        {
            get;
            set;
        }

        protected ImageButton ImageButtonNA
        {
            get;
            set;
        }

        /// <summary>
        /// The six checked and unchecked drawables are loaded once in Initialize, and RenderButtons
        /// only swaps between them.
        /// </summary>
        protected Drawable ImageButtonYesUncheckedDrawable
        {
            get;
            set;
        }

        protected Drawable ImageButtonYesCheckedDrawable
        {
            get;
            set;
        }

        protected Drawable ImageButtonNoUncheckedDrawable
        {
            get;
            set;
        }

        protected Drawable ImageButtonNoCheckedDrawable
        {
            get;
            set;
        }

        protected Drawable ImageButtonNAUncheckedDrawable
        {
            get;
            set;
        }

        protected Drawable ImageButtonNACheckedDrawable
        {
            get;
            set;
        }

        /// <summary>
        /// Runtime wrapping constructor: Initialize is skipped, so the child views, drawables and
        /// click handlers are not set up on this path.
        /// </summary>
        public TrileanView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public TrileanView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public TrileanView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public TrileanView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            // Becomes true only when buttonPosition is 1, which selects left_major_trilean_view;
            // any other value selects right_major_trilean_view.
            var buttonPiosition = false;
            var text = string.Empty;
            // -1 means "not given" for both text size and color, and each is applied below only
            // when set.
            var textSize = -1;
            var textColor = -1;

            if (attrs != null)
            {
                TypedArray attributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.TrileanView);
                if (attributes.GetInt(Resource.Styleable.TrileanView_buttonPosition, 0) == 1)
                    buttonPiosition = true;
                else buttonPiosition = false;
                text = attributes.GetString(Resource.Styleable.TrileanView_android_text);
                // GetDimensionPixelSize returns pixels, so the size is applied with
                // ComplexUnitType.Px and is not scaled again; 16sp at a density scale of 2 arrives
                // as 32 and sets 32 px.
                textSize = attributes.GetDimensionPixelSize(Resource.Styleable.TrileanView_android_textSize, -1);
                // textColor holds a resource id rather than a color value; it is resolved to a
                // color through ContextCompat.GetColor below.
                textColor = attributes.GetResourceId(Resource.Styleable.TrileanView_android_textColor, -1);
                attributes.Recycle();
            }

            // Both layouts must contain the ids TextView, ImageButtonYes, ImageButtonNo and
            // ImageButtonNA, since the lookups below use them whichever layout was inflated;
            // attachToRoot true makes the inflated views children of this ConstraintLayout.
            if (buttonPiosition)
                LayoutInflater.FromContext(Context).Inflate(Resource.Layout.left_major_trilean_view, this, true);
            else LayoutInflater.FromContext(Context).Inflate(Resource.Layout.right_major_trilean_view, this, true);

            TextView = FindViewById<TextView>(Resource.Id.TextView);
            ImageButtonYes = FindViewById<ImageButton>(Resource.Id.ImageButtonYes);
            ImageButtonNo = FindViewById<ImageButton>(Resource.Id.ImageButtonNo);
            ImageButtonNA = FindViewById<ImageButton>(Resource.Id.ImageButtonNA);

            TextView.Text = text;
            if (textSize != -1)
                TextView.SetTextSize(ComplexUnitType.Px, textSize);
            if (textColor != -1) TextView.SetTextColor(new global::Android.Graphics.Color(ContextCompat.GetColor(Context, textColor)));

            ImageButtonYesCheckedDrawable = ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_yes_selected);
            ImageButtonYesUncheckedDrawable = ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_yes);
            ImageButtonNoCheckedDrawable = ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_no_selected);
            ImageButtonNoUncheckedDrawable = ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_no);
            ImageButtonNACheckedDrawable = ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_na_selected);
            ImageButtonNAUncheckedDrawable = ContextCompat.GetDrawable(Context, Resource.Drawable.round_button_na);


            // Needed explicitly: mValue starts null and the Value setter repaints only on a
            // change, so without this call the buttons would have no image until the first click.
            RenderButtons();

            // Pressing Yes while Value is True clears it to null; from null, False or
            // Indeterminate it selects True, so two presses go null, True, null.
            ImageButtonYes.Click += (object sender, EventArgs eventArgs) =>
            {
                if (Value == Trilean.True) Value = null;
                else Value = Trilean.True;
            };

            // Same toggle rule as Yes, applied to False.
            ImageButtonNo.Click += (object sender, EventArgs eventArgs) =>
            {
                if (Value == Trilean.False) Value = null;
                else Value = Trilean.False;
            };

            // Same toggle rule, applied to Indeterminate for the not-applicable button.
            ImageButtonNA.Click += (object sender, EventArgs eventArgs) =>
            {
                if (Value == Trilean.Indeterminate) Value = null;
                else Value = Trilean.Indeterminate;
            };
        }

        protected void RenderButtons()
        {
            // Each state takes one branch, in which only the button matching Value gets its
            // checked drawable and the other two are reset to unchecked.
            if (!Value.HasValue)
            {
                ImageButtonYes.SetImageDrawable(ImageButtonYesUncheckedDrawable);
                ImageButtonNo.SetImageDrawable(ImageButtonNoUncheckedDrawable);
                ImageButtonNA.SetImageDrawable(ImageButtonNAUncheckedDrawable);
            }
            else if (Value == Trilean.True)
            {
                ImageButtonYes.SetImageDrawable(ImageButtonYesCheckedDrawable);
                ImageButtonNo.SetImageDrawable(ImageButtonNoUncheckedDrawable);
                ImageButtonNA.SetImageDrawable(ImageButtonNAUncheckedDrawable);
            }
            else if (Value == Trilean.False)
            {
                ImageButtonYes.SetImageDrawable(ImageButtonYesUncheckedDrawable);
                ImageButtonNo.SetImageDrawable(ImageButtonNoCheckedDrawable);
                ImageButtonNA.SetImageDrawable(ImageButtonNAUncheckedDrawable);
            }
            else if (Value == Trilean.Indeterminate)
            {
                ImageButtonYes.SetImageDrawable(ImageButtonYesUncheckedDrawable);
                ImageButtonNo.SetImageDrawable(ImageButtonNoUncheckedDrawable);
                ImageButtonNA.SetImageDrawable(ImageButtonNACheckedDrawable);
            }
        }
    }
}
