/*
 * An ImageView that is always as tall as it is wide.
 */
using Android.Content;
using Android.Util;
using Android.Widget;


namespace Universal.Android.Widget
{
    public class SquareImageView : ImageView
    {
        public SquareImageView(Context context) : base(context)
        {
        }

        public SquareImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SquareImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public SquareImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>
        /// ImageView measures first, then the height is forced to the measured width. For example,
        /// a measured width of 320 yields 320x320 whatever the height spec allowed.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            int width = MeasuredWidth;
            SetMeasuredDimension(width, width);
        }
    }
}
