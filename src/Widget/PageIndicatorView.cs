/*
 * Row of dot indicators for paged scrolling. Setting Count rebuilds the row with that many 15 dp
 * cells, each holding a 6 dp oval in the control color. UpdateIndicators resizes the dots from a
 * scroll offset and a page extent: the current page's dot shrinks from 8 dp toward 6 dp while the
 * next page's dot grows from 6 dp toward 8 dp.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Universal.Android.Extensions;
using Universal.Common.Mathematics;
using System;

namespace Universal.Android.Widget
{
    public class PageIndicatorView : RelativeLayout
    {
        /// <summary>
        /// Container from the inflated layout; Count reads its child count.
        /// </summary>
        protected LinearLayout IndicatorContainer { get; set; }
        /// <summary>
        /// Fill color for new dots, taken from colorControlNormal in the view's attributes, or gray
        /// if the attribute is absent.
        /// </summary>
        protected Color ColorControlNormal { get; set; }

        public PageIndicatorView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public PageIndicatorView(Context context) : base(context) { Initialize(context, null, 0, 0); }
        public PageIndicatorView(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs) { Initialize(context, attrs, 0, 0); }
        public PageIndicatorView(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Initialize(context, attrs, defStyleAttr, 0); }
        public PageIndicatorView(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Initialize(context, attrs, defStyleAttr, 0); }

        private void Initialize(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.page_indicator_view, this, true);
            this.IndicatorContainer = FindViewById<LinearLayout>(Resource.Id.LinearLayoutIndicators);

            Color colorControlNormal = Color.Gray;
            if (attrs != null)
            {
                // Only this one attribute is requested, so its value sits at index 0.
                var styledAttributes = context.ObtainStyledAttributes(attrs, new int[] { Resource.Attribute.colorControlNormal });
                colorControlNormal = styledAttributes.GetColor(0, (int)colorControlNormal);
                styledAttributes.Recycle();
            }
            this.ColorControlNormal = colorControlNormal;
        }

        public int Count
        {
            get => IndicatorContainer.ChildCount;
            set
            {
                // Old dots are dropped before the rebuild, so a value of 0 or less leaves the row
                // empty.
                IndicatorContainer.RemoveAllViews();
                for (int i = 0; i < value; i++)
                {
                    var view = new ImageView(this.Context){ LayoutParameters = new ViewGroup.LayoutParams((int)this.Context.ConvertDisplayPixelsToPixels(15), (int)this.Context.ConvertDisplayPixelsToPixels(15))};
                    view.SetScaleType(ImageView.ScaleType.CenterInside);
                    var shape = new ShapeDrawable(new OvalShape());
                    // The dot's intrinsic size is smaller than its cell, and CenterInside keeps it
                    // centered as UpdateIndicators resizes it.
                    shape.SetIntrinsicHeight((int)this.Context.ConvertDisplayPixelsToPixels(6));
                    shape.SetIntrinsicWidth((int)this.Context.ConvertDisplayPixelsToPixels(6));
                    shape.Paint.Color = this.ColorControlNormal;
                    view.SetImageDrawable(shape);
                    IndicatorContainer.AddView(view);
                }
            }
        }

        /// <summary>
        /// Expects every child to be an ImageView with a ShapeDrawable, as Count builds them.
        /// </summary>
        public void UpdateIndicators(int offset, int extent)
        {
            // An extent of 0 cannot be divided by, so the first dot is shown as current.
            if (extent == 0)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    var circle = (ShapeDrawable)((ImageView)this.IndicatorContainer.GetChildAt(i)).Drawable;
                    if (i == 0)
                    {
                        circle.SetIntrinsicHeight((int)this.Context.ConvertDisplayPixelsToPixels(8));
                        circle.SetIntrinsicWidth((int)this.Context.ConvertDisplayPixelsToPixels(8));
                    }
                    else
                    {
                        circle.SetIntrinsicHeight((int)this.Context.ConvertDisplayPixelsToPixels(6));
                        circle.SetIntrinsicWidth((int)this.Context.ConvertDisplayPixelsToPixels(6));
                    }
                }
            }
            else
            {
                // For example, an offset of 1500 with an extent of 1000 gives page 1 and a
                // fraction of 0.5.
                int currentPage = offset / extent;
                double offsetThisPage = (double)(offset % extent) / (double)extent;

                for (int i = 0; i < this.Count; i++)
                {
                    var circle = (ShapeDrawable)((ImageView)this.IndicatorContainer.GetChildAt(i)).Drawable;
                    if (i == currentPage)
                    {
                        // The current dot is 6 dp plus 2 dp times the share still showing. At a
                        // fraction of 0.5 both it and the next dot are 7 dp, truncated to whole
                        // pixels.
                        var increaseSize = this.Context.ConvertDisplayPixelsToPixels(6) + this.Context.ConvertDisplayPixelsToPixels(2) * (1 - offsetThisPage);
                        circle.SetIntrinsicHeight((int)increaseSize);
                        circle.SetIntrinsicWidth((int)increaseSize);
                    }
                    else if (i == currentPage + 1)
                    {
                        var increaseSize = this.Context.ConvertDisplayPixelsToPixels(6) + this.Context.ConvertDisplayPixelsToPixels(2) * (offsetThisPage);
                        circle.SetIntrinsicHeight((int)increaseSize);
                        circle.SetIntrinsicWidth((int)increaseSize);
                    }
                    else
                    {
                        // Dots away from the scroll position return to the base 6 dp.
                        circle.SetIntrinsicHeight((int)this.Context.ConvertDisplayPixelsToPixels(6));
                        circle.SetIntrinsicWidth((int)this.Context.ConvertDisplayPixelsToPixels(6));
                    }
                }
            }
        }
    }
}
