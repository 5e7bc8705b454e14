/*
 * Adds a true and a false radio button to an expandable radio group and exposes their state as a
 * nullable boolean through IValueHolder. Value reads the buttons. Setting it checks or unchecks
 * both buttons explicitly and raises ValueChanged only when the value actually changes.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Universal.Common.Forms;

namespace Universal.Android.Widget
{
    public abstract class ExpandableRadioBooleanView : ExpandableRadioGroup, IValueHolder<bool?>
    {
        public virtual RadioButton RadioButtonTrue
        {
            get;
            protected set;
        }
        public virtual RadioButton RadioButtonFalse
        {
            get;
            protected set;
        }

        object IValueHolder.Value
        {
            get
            {
                return ((IValueHolder<bool?>)this).Value;
            }
            // The untyped property forwards to the typed one; a boxed bool or null works, and any
            // other type throws InvalidCastException on the cast.
            set
            {
                ((IValueHolder<bool?>)this).Value = (bool?)value;
            }
        }
        public event EventHandler ValueChanged;
        public virtual bool? Value
        {
            get
            {
                // True wins if both buttons are checked, and neither checked gives null.
                if (RadioButtonTrue.Checked)
                {
                    return true;
                }
                else if (RadioButtonFalse.Checked)
                {
                    return false;
                }

                return null;
            }
            set
            {
                // The comparison uses lifted equality, so going from null to null counts as no
                // change and raises nothing.
                if (Value != value)
                {
                    if (value == true)
                    {
                        RadioButtonTrue.Checked = true;
                        RadioButtonFalse.Checked = false;
                    }
                    else if (value == false)
                    {
                        RadioButtonTrue.Checked = false;
                        RadioButtonFalse.Checked = true;
                    }
                    else
                    {
                        RadioButtonTrue.Checked = false;
                        RadioButtonFalse.Checked = false;
                    }

                    // Raised only from this setter; user taps on the buttons change Value without
                    // raising it in this class.
                    ValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }


        /// <summary>
        /// This constructor skips Initialize, so RadioButtonTrue and RadioButtonFalse stay null and
        /// reading Value would throw.
        /// </summary>
        public ExpandableRadioBooleanView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}
        public ExpandableRadioBooleanView(Context context) : base(context) => Initialize(context, null, 0, 0);
        public ExpandableRadioBooleanView(Context context, IAttributeSet attrs) : base(context, attrs) => Initialize(context, attrs, 0, 0);
        public ExpandableRadioBooleanView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) => Initialize(context, attrs, defStyleAttr, 0);


        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            // Base constructors finish before this runs, so RadioGroup must already be set by
            // them. The true button is added first, ahead of the false one.
            RadioButtonTrue = new RadioButton(base.Context) { LayoutParameters = new RadioGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) };
            RadioButtonFalse = new RadioButton(base.Context) { LayoutParameters = new RadioGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) };


            RadioGroup.AddView(RadioButtonTrue);
            RadioGroup.AddView(RadioButtonFalse);
        }
    }
}
