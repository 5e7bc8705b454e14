// Stand-in for the Android platform: touch and key events.
using System;
using Android.Runtime;

namespace Android.Views
{
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }
    [Flags] public enum MetaKeyStates { None = 0, ShiftOn = 1, AltOn = 2 }
    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
    public enum Keycode { Unknown = 0, Back = 4, Num0 = 7, Num1 = 8, Num2 = 9, Num3 = 10, Num4 = 11, Num5 = 12, Num6 = 13, Num7 = 14, Num8 = 15, Num9 = 16, A = 29, Enter = 66, Del = 67, Period = 56, Menu = 82 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        float x, y;
        internal bool hasRaw;
        MotionEvent() { }
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) =>
            new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, x = x, y = y, MetaState = metaState };
        public static MotionEvent Obtain(MotionEvent other) => (MotionEvent)other.MemberwiseClone();
        public long DownTime { get; private set; }
        public long EventTime { get; private set; }
        public MotionEventActions Action { get; set; }
        public MotionEventActions ActionMasked => Action & MotionEventActions.Mask;
        public MetaKeyStates MetaState { get; private set; }
        public float RawX { get; private set; }
        public float RawY { get; private set; }
        public float GetX() => x;
        public float GetY() => y;
        public void OffsetLocation(float deltaX, float deltaY) { x += deltaX; y += deltaY; }
        public void SetLocation(float x, float y) { this.x = x; this.y = y; }
        internal void SetRaw(float rawX, float rawY) { RawX = rawX; RawY = rawY; hasRaw = true; }
        public void Recycle() { }
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public int RepeatCount => 0;
    }
}
