/*
 * Wraps a platform view animation so callers can hook each overridable step through events instead
 * of subclassing. Two patterns apply. Void steps run the base step first and then raise their
 * event, so a handler sees the state the base work left behind. Steps that return a value ask
 * their event first: when at least one handler is attached, its result replaces the base result
 * and the base step is skipped; with no handlers the null-conditional call yields null and the
 * base result is used.
 */
using Android.Views.Animations;
using System;

namespace Universal.Android
{
   /// <summary>
   /// Animation that can be used to transform, scale or rotate Views.
   /// </summary>
   public class AnimationProxy : global::Android.Views.Animations.Animation
   {
      #region Properties

      /// <summary>
      /// Handlers receive the same Transformation instance the base step just received, so changes
      /// they make to it are what the caller of this step gets back.
      /// </summary>
      public event Action<float, Transformation> OnApplyTransformation;

      public event Action OnCancel;

      /// <summary>
      /// When several handlers are attached, invoking this multicast delegate returns only the last
      /// handler's value.
      /// </summary>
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

      #endregion

      #region Methods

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
      /// With no handler, the call yields null and falls through to the base hint; with a handler
      /// returning 500, 500 is returned and the base is never called.
      /// </summary>
      public override long ComputeDurationHint() => OnComputeDurationHint?.Invoke() ?? base.ComputeDurationHint();

      protected override void EnsureInterpolator()
      {
         base.EnsureInterpolator();
         OnEnsureInterpolator?.Invoke();
      }

      /// <summary>
      /// Attaching a handler skips the base step entirely, so the handler alone decides the
      /// returned flag and what is written into outTransformation.
      /// </summary>
      public override bool GetTransformation(long currentTime, Transformation outTransformation)
         => OnGetTransformation?.Invoke(currentTime, outTransformation) ?? base.GetTransformation(currentTime, outTransformation);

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

      protected override float ResolveSize([global::Android.Runtime.GeneratedEnum] Dimension type, float value, int size, int parentSize)
         => OnResolveSize?.Invoke(type, value, size, parentSize) ?? base.ResolveSize(type, value, size, parentSize);

      /// <summary>
      /// Handlers get the requested limit, not the duration the base step settled on.
      /// </summary>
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

      #endregion

   }//AnimationProxy

}//Universal.Android
