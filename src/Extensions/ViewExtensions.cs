namespace Universal.Android.Extensions
{
    using global::Android.App;
    using global::Android.Graphics;
    using global::Android.Views;
    using global::Android.Views.Animations;

    using Universal.Android.Animation;

    public static class ViewExtensions
    {
        #region Animation

        /// <summary>
        /// Animates the View collapse.
        /// </summary>
        /// <param name="View">View to collapse.</param>
        public static void AnimateCollapse(this View View)
        {
            // Starts from the current measured height and shrinks LayoutParameters.Height
            // linearly. At interpolatedTime 1 it sets Gone instead.
            int initialHeight = View.MeasuredHeight;

            var animation = new AnimationProxy();
            animation.OnApplyTransformation += (float interpolatedTime, Transformation t) =>
            {
                if (interpolatedTime == 1)
                {
                    View.Visibility = ViewStates.Gone;
                }
                else
                {
                    View.LayoutParameters.Height = initialHeight - (int)(initialHeight * interpolatedTime);
                    View.RequestLayout();
                }
            };

            // Returning true tells the framework the bounds change every frame.
            animation.OnWillChangeBounds += () => { return true; };

            // Duration is 1 ms per dp of height. For example, 300 px at density 2.0 takes 150 ms.
            animation.Duration = (long)(int)(initialHeight / View.Context.Resources.DisplayMetrics.Density);

            View.StartAnimation(animation);
        }

        /// <summary>
        /// Animates the view expand.
        /// </summary>
        /// <param name="View">View.</param>
        public static void AnimateExpand(this View View)
        {
            // Measures at the parent's exact width with unbounded height to get the full content
            // height before showing. The parent must be a laid-out View.
            int widthSpec = View.MeasureSpec.MakeMeasureSpec(((View)View.Parent).Width, MeasureSpecMode.Exactly);
            int heightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);

            View.Measure(widthSpec, heightSpec);

            int targetHeight = View.MeasuredHeight;

            // Older versions of android (pre API 21) cancel animations for views with a height of 0.
            View.LayoutParameters.Height = 1;
            View.Visibility = ViewStates.Visible;

            var animation = new AnimationProxy();
            animation.OnApplyTransformation += (float interpolatedTime, Transformation t) =>
            {
                // At the end the height returns to WrapContent, so later content changes still
                // resize the view.
                View.LayoutParameters.Height = interpolatedTime == 1 ? ViewGroup.LayoutParams.WrapContent : (int)(targetHeight * interpolatedTime);
                View.RequestLayout();
            };

            animation.OnWillChangeBounds += () => { return true; };

            animation.Duration = (long)(int)(targetHeight / View.Context.Resources.DisplayMetrics.Density);

            View.StartAnimation(animation);
        }

        /// <summary>
        /// Animates the visibility.
        /// </summary>
        /// <param name="View">View.</param>
        /// <param name="visibility">Visibility.</param>
        /// <param name="alpha">Alpha.</param>
        /// <param name="duration">Duration.</param>
        public static void AnimateVisibility(this View View, ViewStates visibility, float alpha, int duration)
        {
            // Starts from alpha 0 only when showing. When hiding, it fades from the current alpha.
            // The listener gets the target visibility.
            if (visibility == ViewStates.Visible)
            {
                View.Alpha = 0;
            }

            // Made Visible first so the fade is seen in both directions.
            View.Visibility = ViewStates.Visible;

            View.Animate().SetDuration(duration).Alpha(alpha).SetListener(new ViewVisibilityAnimatorListener(View, visibility));
        }

        #endregion



        #region Actions

        /// <summary>
        /// Convenience function to get the attached Activity from the Context
        /// </summary>
        /// <param name="View">View to use</param>
        /// <returns>Our current Activity</returns>
        public static Activity GetActivity(this View View)
        {
            return View.Context.GetActivity();
        }

        /// <summary>
        /// Find the first view of given type in ViewGroup
        /// </summary>
        /// <typeparam name="T">View type</typeparam>
        /// <param name="View">View to use</param>
        /// <returns>Typed instance or null</returns>
        public static T FindViewByType<T>(this View View) where T : View
        {
            // Returns the view itself when it matches, before any children are searched.
            if (typeof(T).IsAssignableFrom(View.GetType()))
            {
                return (T)View;
            }
            else if (typeof(ViewGroup).IsAssignableFrom(View.GetType()))
            {
                return ((ViewGroup)View).FindViewByType<T>();
            }

            return null;
        }

        #endregion
    }
}
