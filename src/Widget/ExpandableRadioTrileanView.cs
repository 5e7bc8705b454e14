/*
 * Presents a nullable three-state value as three radio buttons, for true, false and indeterminate,
 * added in that order to the inherited horizontal radio group. Value maps whichever button is
 * checked to a Trilean and returns null when none is. The setter checks one button, or clears all
 * three for null, and raises ValueChanged only when the reading changes. The buttons exist only
 * after a context-taking constructor has run, so Value needs one of those paths.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

using Universal.Common.Forms;

namespace Universal.Android.Widget
{
    public abstract class ExpandableRadioTrileanView : ExpandableRadioGroup, IValueHolder<Trilean?>
    {
        public virtual RadioButton RadioButtonTrue { get; protected set; }
        public virtual RadioButton RadioButtonFalse { get; protected set; }
        public virtual RadioButton RadioButtonIndeterminate { get; protected set; }

        /// <summary>
        /// Hides the inherited member; handlers added through a base-class reference are not called
        /// by this setter.
        /// </summary>
        new public event EventHandler ValueChanged;
        public virtual Trilean? Value
        {
            get
            {
                // Buttons are tested in the order true, false, indeterminate, so if more than one
                // were checked the first in that order would decide the result.
                if (RadioButtonTrue.Checked)
                    return Trilean.True;
                else if (RadioButtonFalse.Checked)
                    return Trilean.False;
                else if (RadioButtonIndeterminate.Checked)
                    return Trilean.Indeterminate;
                else
                    return null;
            }
            set
            {
                // Lifted nullable comparison: null equals null, so setting null on a group with
                // nothing checked does nothing and raises no event.
                if (Value != value)
                {
                    if (value == Trilean.True)
                    {
                        // Each branch writes all three buttons, so the result does not depend on
                        // which button was checked before.
                        RadioButtonTrue.Checked = true;
                        RadioButtonFalse.Checked = false;
                        RadioButtonIndeterminate.Checked = false;
                    }
                    else if (value == Trilean.False)
                    {
                        RadioButtonTrue.Checked = false;
                        RadioButtonFalse.Checked = true;
                        RadioButtonIndeterminate.Checked = false;
                    }
                    else if (value == Trilean.Indeterminate)
                    {
                        RadioButtonTrue.Checked = false;
                        RadioButtonFalse.Checked = false;
                        RadioButtonIndeterminate.Checked = true;
                    }
                    else
                    {
                        // Null, and any non-null value matching none of the three named values,
                        // lands here and clears every button, after which the getter reads null.
                        RadioButtonTrue.Checked = false;
                        RadioButtonFalse.Checked = false;
                        RadioButtonIndeterminate.Checked = false;
                    }
                    ValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }
        object IValueHolder.Value
        {
            get { return Value; }
            // A null object passes through the cast and means no selection; a non-Trilean object
            // throws InvalidCastException.
            set { Value = (Trilean?)value; }
        }

        public ExpandableRadioTrileanView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        { }
        public ExpandableRadioTrileanView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }
        public ExpandableRadioTrileanView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }
        public ExpandableRadioTrileanView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }
        /// <summary>
        /// Expects RadioGroup from the base class to exist already; the order of the AddView calls
        /// sets the display order true, false, indeterminate.
        /// </summary>
        void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            RadioButtonTrue = new RadioButton(Context)
            {
                LayoutParameters = new RadioGroup.LayoutParams(RadioGroup.LayoutParams.WrapContent, RadioGroup.LayoutParams.WrapContent)
            };
            RadioButtonFalse = new RadioButton(Context)
            {
                LayoutParameters = new RadioGroup.LayoutParams(RadioGroup.LayoutParams.WrapContent, RadioGroup.LayoutParams.WrapContent)
            };
            RadioButtonIndeterminate = new RadioButton(Context)
            {
                LayoutParameters = new RadioGroup.LayoutParams(RadioGroup.LayoutParams.WrapContent, RadioGroup.LayoutParams.WrapContent)
            };
            RadioGroup.AddView(RadioButtonTrue);
            RadioGroup.AddView(RadioButtonFalse);
            RadioGroup.AddView(RadioButtonIndeterminate);
        }
    }
}
