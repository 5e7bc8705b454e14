/*
 * Shows a radio-check row whose collapsed and expanded areas each hold one line of plain text,
 * built on ExpandableRadioCheckView. Initialize creates two TextViews, fills them from the
 * android:text and android:hint layout attributes, and adds them to the base class's
 * LinearLayoutContent and LinearLayoutExpandedContent. Whether the row can expand follows the
 * expanded text: an empty value turns Expandable off, both at inflation and whenever ExpandedText
 * is assigned.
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
    public class TextExpandableRadioCheckView : ExpandableRadioCheckView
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

                // Non-empty text turns expansion on and empty text turns it off, so the expandable
                // state matches the last value assigned here.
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
        /// Used when the runtime wraps an existing Java instance; Initialize does not run on this
        /// path, so the two TextView properties stay unset.
        /// </summary>
        public TextExpandableRadioCheckView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public TextExpandableRadioCheckView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public TextExpandableRadioCheckView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public TextExpandableRadioCheckView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            // -1 and -2 are MatchParent and WrapContent, so each line spans the container's width
            // and is as tall as its text.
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
                // The android:hint attribute supplies the text shown only when the row is
                // expanded.
                expandedText = attributes.GetString(Resource.Styleable.TextExpandableView_android_hint);

                // The TypedArray is recycled right after the reads, as Android requires for
                // obtained attribute arrays.
                attributes.Recycle();
            }

            TextViewContent.Text = text;
            TextViewExpandedContent.Text = expandedText;

            LinearLayoutContent.AddView(TextViewContent);
            LinearLayoutExpandedContent.AddView(TextViewExpandedContent);

            // This only switches expansion off; when expanded text is present, the base class's
            // own Expandable value is left as it is.
            if (expandedText.IsNullOrEmpty())
                Expandable = false;
        }
    }
}
