// Stand-in for the Android platform: property animators (Android.Animation); they run to their end state at once.
using System;
using Android.Runtime;

namespace Android.Animation
{
    public abstract class Animator : Java.Lang.Object
    {
        /// <summary>
        /// Only start and end here; Android also declares cancel and repeat, and gives the pause
        /// listener, empty below, pause and resume.
        /// </summary>
        public interface IAnimatorListener : IJavaObject
        {
            void OnAnimationStart(Animator animation);
            void OnAnimationEnd(Animator animation);
        }
        public interface IAnimatorPauseListener : IJavaObject { }
        protected Animator() { }
        public virtual long Duration { get; set; } = 300;
    }

    public class ValueAnimator : Animator
    {
        public ValueAnimator() { }
    }

    public abstract class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener, Animator.IAnimatorPauseListener
    {
        protected AnimatorListenerAdapter() { }
        protected AnimatorListenerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void OnAnimationCancel(Animator animation) { }
        public virtual void OnAnimationEnd(Animator animation) { }
        public virtual void OnAnimationPause(Animator animation) { }
        public virtual void OnAnimationRepeat(Animator animation) { }
        public virtual void OnAnimationResume(Animator animation) { }
        public virtual void OnAnimationStart(Animator animation) { }
    }
}
