/*
 * Shows a radio-trilean row, built on ExpandableRadioTrileanView, whose main and expanded areas
 * each hold one TextView. Initialize builds the two TextViews, loads their strings from the
 * android:text and android:hint attributes of the TextExpandableView styleable, and adds them to
 * the base class's two LinearLayout containers. The expanded text decides whether the row may
 * expand, both at inflation and on each ExpandedText assignment.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;

using Universal.Common.Extensions;

namespace Universal.Android.Widget
{
    public class TextExpandableRadioTrileanView : ExpandableRadioTrileanView
    {
        public string Text
        {
            get
            {
                return TextViewContent.Text;
            }
            set
            {
                TextViewContent.Text = value;
            }
        }

        public string ExpandedText
        {
            get
            {
                return TextViewExpandedContent.Text;
            }
            set
            {
                TextViewExpandedContent.Text = value;

                // Expandable is recomputed on every assignment, so setting empty text after real
                // text makes the row stop expanding.
                if (value.IsNullOrEmpty())
                    Expandable = false;
                else Expandable = true;
            }
        }

        protected TextView TextViewContent
        {
            get;
            set;
        }

        protected TextView TextViewExpandedContent
        {
            get;
            set;
        }

        /// <summary>
        /// Runtime wrapping constructor: Initialize is skipped, so neither TextView is created or
        /// added.
        /// </summary>
        public TextExpandableRadioTrileanView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public TextExpandableRadioTrileanView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public TextExpandableRadioTrileanView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public TextExpandableRadioTrileanView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            // The width fills the parent (-1, MatchParent) and the height wraps the text (-2,
            // WrapContent).
            TextViewContent = new TextView(Context) { LayoutParameters = new LinearLayout.LayoutParams(-1, -2) };
            TextViewContent.SetTextAppearance(Resource.Style.TextAppearance_AppCompat_Medium);
            TextViewExpandedContent = new TextView(Context) { LayoutParameters = new LinearLayout.LayoutParams(-1, -2) };
            TextViewExpandedContent.SetTextAppearance(Resource.Style.TextAppearance_AppCompat_Medium);

            var text = string.Empty;
            var expandedText = string.Empty;

            if (attrs != null)
            {
                TypedArray attributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.TextExpandableView);
                text = attributes.GetString(Resource.Styleable.TextExpandableView_android_text);
                // The hint attribute becomes the expanded text, not a placeholder.
                expandedText = attributes.GetString(Resource.Styleable.TextExpandableView_android_hint);

                // Recycled once both strings are read, because Android requires obtained
                // TypedArrays to be recycled.
                attributes.Recycle();
            }

            TextViewContent.Text = text;
            TextViewExpandedContent.Text = expandedText;

            // The TextViews must be added to the base class's containers, or they would never be
            // shown.
            LinearLayoutContent.AddView(TextViewContent);
            LinearLayoutExpandedContent.AddView(TextViewExpandedContent);

            // Only the empty case is handled here; otherwise the base class's default Expandable
            // value stays in place.
            if (expandedText.IsNullOrEmpty())
                Expandable = false;
        }
    }
}
