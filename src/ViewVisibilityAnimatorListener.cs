using Android.Animation;
using Android.Views;

namespace Universal.Android
{
   /// <summary>
   /// A specialization of the <see cref="AnimatorListenerAdapter"/> to provide directed animation modifications to
   /// a view (this is useful for fade animations for example).
   /// </summary>
   public class ViewVisibilityAnimatorListener : AnimatorListenerAdapter
   {
      /// <summary>
      /// The View on which the animation occurs.
      /// </summary>
      protected View mView = null;

      /// <summary>
      /// The Visibility state to use after the animation.
      /// </summary>
      protected ViewStates mVisibility;

      /// <summary>
      /// The view is held until the animation ends. The listener keeps a reference to it for that
      /// whole time.
      /// </summary>
      public ViewVisibilityAnimatorListener(View view, ViewStates visibility)
      {
         mView = view;
         mVisibility = visibility;
      }

      public override void OnAnimationEnd(Animator animation)
      {
         // The visibility is applied only on end. On cancel the framework still calls
         // OnAnimationEnd, so it applies there too.
         base.OnAnimationEnd(animation);
         mView.Visibility = mVisibility;
      }
   }//ViewVisibilityAnimatorListener

}//Universal.Android
