// Stand-in for the Android platform: touch and key events.
using System;

namespace Android.Views
{
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    [Flags] public enum MetaKeyStates { None = 0 }
    public enum KeyEventActions { Down = 0, Up = 1 }
    public enum Keycode { Back = 4 }

    public sealed class MotionEvent : Java.Lang.Object
    {
        float x, y;
        internal bool hasRaw;
        MotionEvent() { }
        /// <summary>
        /// RawX and RawY stay zero after Obtain here, while an event obtained on Android reports
        /// the given x and y as its raw coordinates.
        /// </summary>
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState) =>
            new MotionEvent { Action = action, x = x, y = y };
        public static MotionEvent Obtain(MotionEvent other) => (MotionEvent)other.MemberwiseClone();
        public MotionEventActions Action { get; set; }
        public float RawX { get; private set; }
        public float RawY { get; private set; }
        public float GetX() => x;
        public float GetY() => y;
        public void OffsetLocation(float deltaX, float deltaY) { x += deltaX; y += deltaY; }
        internal void SetRaw(float rawX, float rawY) { RawX = rawX; RawY = rawY; hasRaw = true; }
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        public int RepeatCount => 0;
    }
}
