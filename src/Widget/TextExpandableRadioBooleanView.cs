/*
 * An ExpandableRadioBooleanView whose main and expanded areas each show a single text, taken from
 * the android:text and android:hint attributes. Two TextViews are created in code and added to the
 * base class's content and expanded-content layouts. Expandable follows the expanded text: the
 * ExpandedText setter turns expansion off for null or empty text and on otherwise.
 */
using System;
using System.Text;

using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Universal.Common;
using Universal.Common.Extensions;

namespace Universal.Android.Widget
{
    public class TextExpandableRadioBooleanView : ExpandableRadioBooleanView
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
                // For example, setting an empty string makes the view non-expandable, and setting
                // any non-empty text makes it expandable again.
                if (value.IsNullOrEmpty())
                {
                    Expandable = false;
                }
                else
                {
                    Expandable = true;
                }
            }
        }

        protected TextView TextViewContent { get; set; }

        protected TextView TextViewExpandedContent { get; set; }

        /// <summary>
        /// This JNI handle constructor skips Initialize, so TextViewContent and
        /// TextViewExpandedContent remain null on this path.
        /// </summary>
        public TextExpandableRadioBooleanView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public TextExpandableRadioBooleanView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public TextExpandableRadioBooleanView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public TextExpandableRadioBooleanView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            TextViewContent = new TextView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            TextViewContent.SetTextAppearance(Resource.Style.TextAppearance_AppCompat_Medium);
            
            TextViewExpandedContent = new TextView(Context)
            {
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            TextViewExpandedContent.SetTextAppearance(Resource.Style.TextAppearance_AppCompat_Medium);

            var text = string.Empty;
            var expandedText = string.Empty;
            if (attrs != null)
            {
                TypedArray typedArray = Context.ObtainStyledAttributes(attrs, Resource.Styleable.TextExpandableView);
                text = typedArray.GetString(Resource.Styleable.TextExpandableView_android_text);
                // The expanded text comes from the android:hint attribute.
                expandedText = typedArray.GetString(Resource.Styleable.TextExpandableView_android_hint);

                typedArray.Recycle();
            }
            // These assignments bypass the Text and ExpandedText setters, so expansion is not
            // switched on here; it is only switched off below when the expanded text is empty.
            TextViewContent.Text = text;
            TextViewExpandedContent.Text = expandedText;

            // LinearLayoutContent and LinearLayoutExpandedContent are supplied by the base class,
            // whose constructor has already run.
            LinearLayoutContent.AddView(TextViewContent);
            LinearLayoutExpandedContent.AddView(TextViewExpandedContent);

            // Absent attributes leave null here, which IsNullOrEmpty treats like an empty string,
            // so the view is non-expandable.
            if (expandedText.IsNullOrEmpty())
            {
                base.Expandable = false;
            }
        }
    }
}
