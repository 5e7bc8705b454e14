using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using System;

namespace Universal.Android.Animation
{
    /// <summary>
    /// Listener that forwards each animator callback to a matching event. The base handler always
    /// runs first. With no subscribers, each callback behaves exactly like the base adapter.
    /// </summary>
    public class AnimatorListenerAdapterProxy : AnimatorListenerAdapter
    {
        /// <summary>
        /// Event triggered when an animation has been canceled.
        /// </summary>
        public event Action<Animator> AnimationCancel;
        /// <summary>
        /// Event triggered when an animation has ended.
        /// </summary>
        public event Action<Animator> AnimationEnd;
        /// <summary>
        /// Event triggered when an animation is paused.
        /// </summary>
        public event Action<Animator> AnimationPause;
        /// <summary>
        /// Event triggered when an animation is repeated.
        /// </summary>
        public event Action<Animator> AnimationRepeat;
        /// <summary>
        /// Event triggered when an animation is resumed (from pause).
        /// </summary>
        public event Action<Animator> AnimationResume;
        /// <summary>
        /// Event triggered when an animation has started.
        /// </summary>
        public event Action<Animator> AnimationStart;

        public AnimatorListenerAdapterProxy() : base() { }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object. Removing it breaks
        /// creating the managed peer from a Java handle.
        /// </summary>
        public AnimatorListenerAdapterProxy(IntPtr javaReference, JniHandleOwnership transfer)
        : base(javaReference, transfer) { }

        public override void OnAnimationCancel(Animator animation)
        {
            base.OnAnimationCancel(animation);
            AnimationCancel?.Invoke(animation);
        }

        public override void OnAnimationEnd(Animator animation)
        {
            base.OnAnimationEnd(animation);
            AnimationEnd?.Invoke(animation);
        }

        public override void OnAnimationPause(Animator animation)
        {
            base.OnAnimationPause(animation);
            AnimationPause?.Invoke(animation);
        }

        public override void OnAnimationRepeat(Animator animation)
        {
            base.OnAnimationRepeat(animation);
            AnimationRepeat?.Invoke(animation);
        }

        public override void OnAnimationResume(Animator animation)
        {
            base.OnAnimationResume(animation);
            AnimationResume?.Invoke(animation);
        }

        public override void OnAnimationStart(Animator animation)
        {
            base.OnAnimationStart(animation);
            AnimationStart?.Invoke(animation);
        }
    }
}
