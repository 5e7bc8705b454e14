// Stand-in for the Android platform: view animations (Android.Views.Animations), stepped through their time at once by View.StartAnimation.
using System;
using Android.Runtime;

namespace Android.Views.Animations
{
    public enum Dimension { RelativeToSelf = 1, RelativeToParent = 2 }

    public class Transformation : Java.Lang.Object { }

    public abstract class Animation : Java.Lang.Object
    {
        long startTime = -1;
        bool started, ended;

        protected Animation() { }

        public virtual long Duration { get; set; }
        public virtual long StartOffset { get; set; }
        public virtual long StartTime { get => startTime; set { startTime = value; started = ended = false; } }
        public bool HasEnded => ended;

        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }
        public virtual void Cancel()
        {
            if (started && !ended) ended = true;
            startTime = long.MinValue;
        }
        public virtual long ComputeDurationHint() => StartOffset + Duration;
        protected virtual void EnsureInterpolator() { }
        public virtual bool GetTransformation(long currentTime, Transformation outTransformation)
        {
            if (startTime == -1) startTime = currentTime;
            long start = startTime + StartOffset;
            float normalized = Duration != 0 ? (float)(currentTime - start) / Duration : currentTime < start ? 0f : 1f;
            bool expired = normalized >= 1f;
            if (normalized >= 0f)
            {
                if (!started) started = true;
                normalized = Math.Min(normalized, 1f);
                EnsureInterpolator();
                // Always eases with the accelerate-decelerate curve; unlike Android, no other
                // interpolator can be set.
                float interpolated = (float)(Math.Cos((normalized + 1) * Math.PI) / 2.0 + 0.5);
                ApplyTransformation(interpolated, outTransformation);
            }
            if (expired && !ended) ended = true;
            // Nothing repeats here: once expired it returns false, whereas Android restarts the
            // animation while a repeat count remains.
            return !expired;
        }
        public virtual bool GetTransformation(long currentTime, Transformation outTransformation, float scale) => GetTransformation(currentTime, outTransformation);
        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight) { }
        public virtual void Reset() { started = ended = false; startTime = -1; }
        protected virtual float ResolveSize([GeneratedEnum] Dimension type, float value, int size, int parentSize) =>
            type == Dimension.RelativeToSelf ? size * value : type == Dimension.RelativeToParent ? parentSize * value : value;
        public virtual void RestrictDuration(long durationMillis)
        {
            if (StartOffset > durationMillis) { StartOffset = durationMillis; Duration = 0; }
            else if (StartOffset + Duration > durationMillis) Duration = durationMillis - StartOffset;
        }
        public virtual void ScaleCurrentDuration(float scale) { Duration = (long)(Duration * scale); StartOffset = (long)(StartOffset * scale); }
        public virtual void Start() => StartTime = -1;
        public virtual void StartNow() => StartTime = Environment.TickCount64;
        public virtual bool WillChangeBounds() => true;
        public virtual bool WillChangeTransformationMatrix() => true;
    }
}
