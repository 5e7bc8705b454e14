/*
 * An abstract ConstraintLayout that inflates a layout with a content row, a controls row, an
 * expand button and a hidden expanded section. Tapping the button or the content row shows or
 * hides that section. Both taps go through OnToggleExpansion into the IsExpanded setter, which
 * calls the overridable Expand or Collapse only on a real change. Expandable decides whether a
 * collapsed group may open, and the group starts collapsed and expandable.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Support.Constraints;
using Android.Util;
using Android.Views;
using Android.Widget;

using Universal.Android.Extensions;

namespace Universal.Android.Widget
{
    public abstract class ExpandableControlGroup : ConstraintLayout
    {
        protected bool mIsExpanded;
        protected bool mExpandable;

        public virtual bool IsExpanded
        {
            get
            {
                return mIsExpanded;
            }
            set
            {
                // Setting the current value again does nothing, so this setter never runs Expand
                // or Collapse twice in a row.
                if (mIsExpanded != value)
                {
                    mIsExpanded = value;

                    if (mIsExpanded)
                    {
                        Expand();
                    }
                    else
                    {
                        Collapse();
                    }
                }
            }
        }

        public virtual bool Expandable
        {
            get
            {
                return mExpandable;
            }
            set
            {
                if (mExpandable != value)
                {
                    mExpandable = value;

                    // Only the button's visibility changes. Taps on LinearLayoutContent still call
                    // OnToggleExpansion, which then can only collapse a section still shown.
                    if (mExpandable)
                    {
                        ImageButtonExpand.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        ImageButtonExpand.Visibility = ViewStates.Gone;
                    }
                }
            }
        }
        public virtual ImageButton ImageButtonExpand
        {
            get;
            protected set;
        }
        public virtual LinearLayout LinearLayoutContent
        {
            get;
            protected set;
        }
        public virtual LinearLayout LinearLayoutControls
        {
            get;
            protected set;
        }
        public virtual LinearLayout LinearLayoutExpandedContent
        {
            get;
            protected set;
        }



        /// <summary>
        /// This constructor skips Initialize, so the child view properties stay null on instances
        /// created this way.
        /// </summary>
        public ExpandableControlGroup(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {}
        public ExpandableControlGroup(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }
        public ExpandableControlGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }
        public ExpandableControlGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }




        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            // Inflated with attachToRoot true, so the layout's views become children of this group
            // before the lookups below.
            LayoutInflater.FromContext(base.Context).Inflate(Resource.Layout.expandable_control_group, this, true);

            LinearLayoutContent = base.FindViewById<LinearLayout>(Resource.Id.LinearLayoutContent);
            LinearLayoutControls = base.FindViewById<LinearLayout>(Resource.Id.LinearLayoutControls);
            LinearLayoutExpandedContent = base.FindViewById<LinearLayout>(Resource.Id.LinearLayoutExpandedContent);
            ImageButtonExpand = base.FindViewById<ImageButton>(Resource.Id.ImageButtonExpand);


            ImageButtonExpand.Click += this.OnToggleExpansion;
            LinearLayoutContent.Click += this.OnToggleExpansion;

            // The fields are set directly, so the start state triggers no animation or icon
            // change; the expanded section is simply hidden instead.
            mIsExpanded = false;
            mExpandable = true;

            LinearLayoutExpandedContent.Visibility = ViewStates.Gone;
        }

        protected virtual void OnToggleExpansion(object sender, EventArgs eventArgs)
        {
            // A tap is ignored only when the group is both not expandable and collapsed.
            if (Expandable || IsExpanded)
            {
                IsExpanded = !IsExpanded;
            }
        }

        protected virtual void Expand()
        {
            // The arrow icon changes with each state, so a subclass overriding Expand or Collapse
            // should either do both steps or call the base.
            LinearLayoutExpandedContent.AnimateExpand();
            ImageButtonExpand.SetImageResource(Resource.Drawable.baseline_expand_less);
        }
        protected virtual void Collapse()
        {
            LinearLayoutExpandedContent.AnimateCollapse();
            ImageButtonExpand.SetImageResource(Resource.Drawable.baseline_expand_more);
        }
    }
}
