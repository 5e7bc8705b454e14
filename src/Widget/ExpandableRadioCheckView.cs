/*
 * Presents a boolean as one radio button inside the inherited horizontal radio group: the button
 * checked means true, unchecked means false. The button is created and added to that group in each
 * context-taking constructor, after the base constructor has built the group, and Value reads and
 * writes its Checked state.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

using Universal.Common.Forms;

namespace Universal.Android.Widget
{
    public abstract class ExpandableRadioCheckView : ExpandableRadioGroup, IValueHolder<Boolean>
    {
        public virtual RadioButton RadioButtonTrue { get; protected set; }

        /// <summary>
        /// Hides the inherited ValueChanged member, so handlers attached through a base-class
        /// reference are not called here; only this class can raise it, and it does so only from
        /// the Value setter.
        /// </summary>
        new public event EventHandler ValueChanged;
        public virtual Boolean Value
        {
            get
            {
                if (RadioButtonTrue.Checked)
                    return true;
                else
                    return false;
            }
            set
            {
                // Comparing with the current reading first makes assigning the same value a no-op
                // that raises no event.
                if (Value != value)
                {
                    if (value)
                        RadioButtonTrue.Checked = true;
                    else
                        RadioButtonTrue.Checked = false;
                    ValueChanged?.Invoke(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// Non-generic access to the same value; unboxing throws InvalidCastException for a
        /// non-Boolean object and NullReferenceException for null.
        /// </summary>
        object IValueHolder.Value
        {
            get { return Value; }
            set { Value = (Boolean)value; }
        }

        /// <summary>
        /// Wraps an existing native object; no radio button is created on this path.
        /// </summary>
        public ExpandableRadioCheckView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        { }
        public ExpandableRadioCheckView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }
        public ExpandableRadioCheckView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }
        public ExpandableRadioCheckView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }
        /// <summary>
        /// Relies on the base constructor having already created RadioGroup, so the button can be
        /// appended to it.
        /// </summary>
        void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            RadioButtonTrue = new RadioButton(Context)
            {
                LayoutParameters = new RadioGroup.LayoutParams(RadioGroup.LayoutParams.WrapContent, RadioGroup.LayoutParams.WrapContent)
            };
            RadioGroup.AddView(RadioButtonTrue);
        }
    }
}
