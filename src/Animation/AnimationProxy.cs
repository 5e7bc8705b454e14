/*
 * Subclasses the Android animation type and turns each of its overridable methods into a C# event,
 * so callers can customise an animation by subscribing instead of subclassing. Methods that return
 * nothing run the base behaviour first and then raise their event with the same arguments. Methods
 * that return a value ask their event for it and fall back to the base result only when no handler
 * is attached. Only overridden members raise events, and each event fires when the animation
 * framework calls that method.
 */
using Android.Runtime;
using Android.Views.Animations;
using System;

namespace Universal.Android.Animation
{
    public class AnimationProxy : global::Android.Views.Animations.Animation
    {
        /// <summary>
        /// Raised after the base method has worked on t, with the same interpolated time and the
        /// same Transformation object, so a handler can change the transformation further for this
        /// frame.
        /// </summary>
        public event Action<float, Transformation> OnApplyTransformation;

        public event Action OnCancel;

        public event Func<long> OnComputeDurationHint;

        public event Action OnEnsureInterpolator;

        public event Func<long, Transformation, bool> OnGetTransformation;

        public event Func<long, Transformation, float, bool> OnGetTransformationScaled;

        public event Action<int, int, int, int> OnInitialize;

        public event Action OnReset;

        public event Func<Dimension, float, int, int, float> OnResolveSize;

        public event Action<long> OnRestrictDuration;

        public event Action<float> OnScaleCurrentDuration;

        public event Action OnStart;

        public event Action OnStartNow;

        public event Func<bool> OnWillChangeBounds;

        public event Func<bool> OnWillChangeTransformationMatrix;

        protected override void ApplyTransformation(float interpolatedTime, Transformation t)
        {
            base.ApplyTransformation(interpolatedTime, t);
            OnApplyTransformation?.Invoke(interpolatedTime, t);
        }

        public override void Cancel()
        {
            base.Cancel();
            OnCancel?.Invoke();
        }

        /// <summary>
        /// Any attached handler replaces the base result rather than adding to it; if several
        /// handlers are attached, the delegate returns only the last handler's value.
        /// </summary>
        public override long ComputeDurationHint() => OnComputeDurationHint?.Invoke() ?? base.ComputeDurationHint();

        protected override void EnsureInterpolator()
        {
            base.EnsureInterpolator();
            OnEnsureInterpolator?.Invoke();
        }

        /// <summary>
        /// Once a handler is attached, base.GetTransformation is not called at all, so the handler
        /// alone must fill outTransformation and return whether the animation is still running.
        /// </summary>
        public override bool GetTransformation(long currentTime, Transformation outTransformation)
        => OnGetTransformation?.Invoke(currentTime, outTransformation) ?? base.GetTransformation(currentTime, outTransformation);

        /// <summary>
        /// The scaled overload has its own event, so a handler on OnGetTransformation does not take
        /// over calls that pass a scale, and the reverse is also true.
        /// </summary>
        public override bool GetTransformation(long currentTime, Transformation outTransformation, float scale)
        => OnGetTransformationScaled?.Invoke(currentTime, outTransformation, scale) ?? base.GetTransformation(currentTime, outTransformation, scale);

        public override void Initialize(int width, int height, int parentWidth, int parentHeight)
        {
            base.Initialize(width, height, parentWidth, parentHeight);
            OnInitialize?.Invoke(width, height, parentWidth, parentHeight);
        }

        public override void Reset()
        {
            base.Reset();
            OnReset?.Invoke();
        }

        /// <summary>
        /// Subscribing to OnResolveSize replaces the base size resolution for every dimension type,
        /// not just the types the handler is interested in.
        /// </summary>
        protected override float ResolveSize([GeneratedEnum] Dimension type, float value, int size, int parentSize)
        => OnResolveSize?.Invoke(type, value, size, parentSize) ?? base.ResolveSize(type, value, size, parentSize);

        public override void RestrictDuration(long durationMillis)
        {
            base.RestrictDuration(durationMillis);
            OnRestrictDuration?.Invoke(durationMillis);
        }

        public override void ScaleCurrentDuration(float scale)
        {
            base.ScaleCurrentDuration(scale);
            OnScaleCurrentDuration?.Invoke(scale);
        }

        public override void Start()
        {
            base.Start();
            OnStart?.Invoke();
        }

        public override void StartNow()
        {
            base.StartNow();
            OnStartNow?.Invoke();
        }

        public override bool WillChangeBounds() => OnWillChangeBounds?.Invoke() ?? base.WillChangeBounds();

        public override bool WillChangeTransformationMatrix()
        => OnWillChangeTransformationMatrix?.Invoke() ?? base.WillChangeTransformationMatrix();
    }
}
