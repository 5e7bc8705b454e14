/*
 * Adds a horizontal RadioGroup to the controls area inherited from ExpandableControlGroup, for
 * subclasses to fill with radio buttons. The group is created in each context-taking constructor
 * after the base constructor has run, so LinearLayoutControls must exist by then.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Universal.Android.Widget
{
    public abstract class ExpandableRadioGroup : ExpandableControlGroup
    {
        /// <summary>
        /// Subclasses may replace the group, but a replacement is not attached to the layout by
        /// this class.
        /// </summary>
        public virtual RadioGroup RadioGroup { get; protected set; }

        /// <summary>
        /// Wraps an existing native object without creating the radio group.
        /// </summary>
        public ExpandableRadioGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        { }
        public ExpandableRadioGroup(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }
        public ExpandableRadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }
        public ExpandableRadioGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }
        void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            RadioGroup = new RadioGroup(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent),
                Orientation = Orientation.Horizontal
            };
            LinearLayoutControls.AddView(RadioGroup);
        }
    }
}
