namespace Universal.Android
{
   using global::Android.Animation;
   using System;
   using Runtime = global::Android.Runtime;

   /// <summary>
   /// An implementation of the <see cref="Animator.IAnimatorListener"/> interface that raises an event for each callback.
   ///
   /// Applications can extend this class and override only the methods that they are interested in processing.
   /// </summary>
   /// <seealso cref="global::Android.Animation.AnimatorListenerAdapter" />
   public class AnimatorListenerAdapter : global::Android.Animation.AnimatorListenerAdapter
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="AnimatorListenerAdapter"/> class.
      /// </summary>
      public AnimatorListenerAdapter() { }

      /// <summary>
      /// Initializes a new instance of the <see cref="AnimatorListenerAdapter"/> class.
      /// </summary>
      public AnimatorListenerAdapter(IntPtr javaReference, Runtime.JniHandleOwnership transfer)
         : base(javaReference, transfer) { }

      /// <summary>
      /// Notifies when the animation animationCancel() callback occurs.
      /// </summary>
      public event Action<Animator> AnimationCancel;

      /// <summary>
      /// Notifies when the animation animationEnd() callback occurs.
      /// </summary>
      public event Action<Animator> AnimationEnd;

      /// <summary>
      /// Notifies when the animation animationPause() callback occurs.
      /// </summary>
      public event Action<Animator> AnimationPause;

      /// <summary>
      /// Notifies when the animation animationRepeat() callback occurs.
      /// </summary>
      public event Action<Animator> AnimationRepeat;

      /// <summary>
      /// Notifies when the animation animationResume() callback occurs.
      /// </summary>
      public event Action<Animator> AnimationResume;

      /// <summary>
      /// Notifies when the animation animationStart() callback occurs.
      /// </summary>
      public event Action<Animator> AnimationStart;

      /// <summary>
      /// <para>Notifies the cancellation of the animation. This callback is not invoked for animations having called end() to
      /// reach their end state.</para>
      /// </summary>
      /// <param name="animation">animation</param>
      public override void OnAnimationCancel(Animator animation)
      {
         // Each override runs the base callback first and then raises its event, so subclasses
         // that override again should call base to keep the event.
         base.OnAnimationCancel(animation);
         AnimationCancel?.Invoke(animation);
      }

      /// <summary>
      /// <para>Notifies the end of the animation. This callback is not invoked for animations with repeat count set
      /// to INFINITE.</para>
      /// </summary>
      /// <param name="animation">animation</param>
      public override void OnAnimationEnd(Animator animation)
      {
         // Subclasses such as ViewVisibilityAnimatorListener rely on this override calling base so
         // that AnimationEnd still fires.
         base.OnAnimationEnd(animation);
         AnimationEnd?.Invoke(animation);
      }

      /// <summary>
      /// <para>This method was deprecated
      /// in API level 24.
      /// This method will be removed in a future release.
      /// </para><para>Called when
      /// <see cref="M:Android.Animation.Animator.Pause" />
      /// is called by the caller to pause the
      /// animation. Note that this callback will only get called for explicit calls
      /// to
      /// <see cref="M:Android.Animation.Animator.Pause" />
      /// .
      /// If animations get paused because of
      /// <see cref="P:Android.Animation.AnimatorDurationScale" />
      /// set to 0, this callback will not
      /// be invoked. Use
      /// <see cref="M:Android.Animation.Animator.IAnimatorListener.OnAnimationPause(Android.Animation.Animator)" />
      /// instead.</para></summary>
      /// <since version="Added in API level 19"></since>
      public override void OnAnimationPause(Animator animation)
      {
         // Raised only for explicit Pause calls, so it does not fire when animations pause because
         // the duration scale is zero.
         base.OnAnimationPause(animation);
         AnimationPause?.Invoke(animation);
      }

      /// <summary>
      /// <para>Notifies of the animation having repeated. This callback is not invoked for animations with
      /// repeat count set to INFINITE.</para>
      /// </summary>
      /// <param name="animation">animation</param>
      /// <since version="Added in API level 11"></since>
      public override void OnAnimationRepeat(Animator animation)
      {
         base.OnAnimationRepeat(animation);
         AnimationRepeat?.Invoke(animation);
      }

      /// <summary>
      /// <para>This method was deprecated
      /// in API level 24.
      /// This method will be removed in a future release.
      /// </para><para>Called when
      /// <see cref="M:Android.Animation.Animator.Resume" />
      /// is called by the caller to resume the
      /// animation after being paused. If animations are resumed because of
      /// <see cref="P:Android.Animation.AnimatorDurationScale" />
      ///  being non-zero, this callback will
      /// not be invoked. Use
      /// <see cref="M:Android.Animation.Animator.IAnimatorListener.OnAnimationResume(Android.Animation.Animator)" />
      /// instead.</para></summary>
      /// <since version="Added in API level 19"></since>
      public override void OnAnimationResume(Animator animation)
      {
         // Raised only for explicit Resume calls, never for resumes caused by the duration scale
         // becoming non-zero.
         base.OnAnimationResume(animation);
         AnimationResume?.Invoke(animation);
      }

      /// <summary>
      /// <para>Notifies the start of the animation as well as the animation's overall play direction.
      /// This method's signature is overloaded for backwards compatibility. Refer to
      /// 
      /// OnAnimationStart(Animator, bool) for the preferred API.</para>
      /// </summary>
      /// <param name="animation">animation</param>
      public override void OnAnimationStart(Animator animation)
      {
         // Only the one-argument overload is overridden, so AnimationStart is reached through this
         // callback path only.
         base.OnAnimationStart(animation);
         AnimationStart?.Invoke(animation);
      }

   }//AnimatorListenerAdapter

}//Universal.Android
