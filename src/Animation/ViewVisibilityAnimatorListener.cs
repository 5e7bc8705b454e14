/*
 * Listens for the end of an animator and then sets a given view to the visibility that was chosen
 * when the listener was built.
 */
using Android.Animation;
using Android.Views;

namespace Universal.Android.Animation
{
    public class ViewVisibilityAnimatorListener : AnimatorListenerAdapter
    {
        protected View mView;
        protected ViewStates mVisibility;

        public ViewVisibilityAnimatorListener(View view, ViewStates visibility)
        {
            mView = view;
            mVisibility = visibility;
        }

        public override void OnAnimationEnd(Animator animation)
        {
            base.OnAnimationEnd(animation);
            // The visibility only changes once the animation finishes, so the view keeps its
            // current state while it runs.
            mView.Visibility = mVisibility;
        }

    }
}
