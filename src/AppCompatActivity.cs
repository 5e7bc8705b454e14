/*
 * Exposes the activity's result, back-button and key callbacks as C# events, so other code can
 * subscribe instead of subclassing. The result and back events notify subscribers and then still
 * run the default handling, while a key-event subscriber's return value replaces the default
 * handling.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using System;

namespace Universal.Android
{
    public class AppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        public event Action<int, global::Android.App.Result, Intent>? ActivityResult;
        public event Action? BackPressed;
        /// <summary>
        /// If several handlers are attached to one of these events, Invoke returns only the last
        /// handler's result.
        /// </summary>
        public event Func<Keycode, KeyEvent, bool>? KeyDown, KeyLongPress, KeyUp, KeyShortcut;
        public event Func<Keycode, int, KeyEvent, bool>? KeyMultiple;

        #region Event Delegation

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] global::Android.App.Result resultCode, Intent data)
        {
            ActivityResult?.Invoke(requestCode, resultCode, data);
            base.OnActivityResult(requestCode, resultCode, data);
        }

        public override void OnBackPressed()
        {
            BackPressed?.Invoke();
            base.OnBackPressed();
        }

        /// <summary>
        /// With no subscriber, KeyDown?.Invoke yields null and the base handler decides. With any
        /// subscriber, its result is returned and base.OnKeyDown is never called.
        /// </summary>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e) => KeyDown?.Invoke(keyCode, e) ?? base.OnKeyDown(keyCode, e);

        public override bool OnKeyLongPress([GeneratedEnum] Keycode keyCode, KeyEvent e) => KeyLongPress?.Invoke(keyCode, e) ?? base.OnKeyLongPress(keyCode, e);

        public override bool OnKeyMultiple([GeneratedEnum] Keycode keyCode, int repeatCount, KeyEvent e) => KeyMultiple?.Invoke(keyCode, repeatCount, e) ?? base.OnKeyMultiple(keyCode, repeatCount, e);

        public override bool OnKeyShortcut([GeneratedEnum] Keycode keyCode, KeyEvent e) => KeyShortcut?.Invoke(keyCode, e) ?? base.OnKeyShortcut(keyCode, e);

        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e) => KeyUp?.Invoke(keyCode, e) ?? base.OnKeyUp(keyCode, e);

        #endregion
    }
}
