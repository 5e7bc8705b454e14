/*
 * An EditText that shows a clear icon as its right compound drawable while it has focus and holds
 * text, and empties itself when that icon is tapped. Initialize wires three handlers. The focus
 * and text handlers decide the icon's visibility through SetClearIconVisibility, which also
 * records it in ClearIconIsVisible. The touch handler uses that flag before testing taps against
 * the icon area. Clear empties the text, raises TextCleared and hides the icon.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content.Res;

namespace Universal.Android.Widget
{
    public class ClearableEditText
        : EditText
    {
        #region Events

        public event EventHandler<EventArgs> TextCleared;

        #endregion Events

        #region Properties

        /// <summary>
        /// Mirrors whether the clear drawable is currently set; the touch handler reads this flag
        /// instead of inspecting the drawables.
        /// </summary>
        private bool ClearIconIsVisible
        {
            get;
            set;
        }
        private Drawable ClearDrawable
        {
            get;
            set;
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Runtime wrapping constructor for an existing Java object; this path attaches no
        /// handlers.
        /// </summary>
        public ClearableEditText(
            IntPtr handle,
            JniHandleOwnership transfer
        ) : base(handle, transfer)
        {
        }

        public ClearableEditText(
            Context context
        ) : base(context)
        {
            this.Initialize(context, null, 0, 0);
        }

        public ClearableEditText(
            Context context,
            IAttributeSet attrs
        ) : base(context, attrs)
        {
            this.Initialize(context, attrs, 0, 0);
        }

        public ClearableEditText(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr
        ) : base(context, attrs, defStyleAttr)
        {
            this.Initialize(context, attrs, defStyleAttr, 0);
        }

        public ClearableEditText(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr,
            int defStyleRes
        ) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            this.Initialize(context, attrs, defStyleAttr, defStyleRes);
        }

        private void Initialize(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr,
            int defStyleRes
        )
        {
            // register touch listener for clear button event
            this.Touch += (sender, eventArgs) =>
            {
                // Hit test for the icon strip at the right edge, from the icon's left side to the
                // view's right edge, over the full height. For example, a 400 px wide view with 16
                // px right padding and a 24 px icon accepts x from 360 to 400.
                if (this.ClearIconIsVisible)
                {
                    var x = (int)eventArgs.Event.GetX();
                    var y = (int)eventArgs.Event.GetY();
                    var minX = this.Width - this.PaddingRight - this.ClearDrawable.IntrinsicWidth;
                    var maxX = this.Width;
                    if (x >= minX && x <= maxX && y >= 0 && y <= (this.Bottom - this.Top))
                    {
                        if (eventArgs.Event.Action == MotionEventActions.Up)
                        {
                            this.Clear();
                        }
                        // Every touch action inside the strip is consumed so EditText does not act
                        // on it, but only the finger lifting (Up) clears.
                        eventArgs.Handled = true;
                        return;
                    }
                }
                // Touches elsewhere, and all touches while the icon is hidden, are left to
                // EditText's normal handling.
                eventArgs.Handled = false;
            };

            // handle focus changes
            this.FocusChange += (sender, eventArgs) =>
            {
                if (eventArgs.HasFocus)
                {
                    // On gaining focus, the icon appears only if there is text to clear.
                    this.SetClearIconVisibility(this.Text != String.Empty);
                }
                else
                {
                    this.SetClearIconVisibility(false);
                }
            };

            this.TextChanged += (sender, eventArgs) =>
            {
                if (this.IsFocused)
                {
                    // eventArgs.Text is the new text as a character sequence, and joining it tells
                    // whether the field is now empty. Changes made while unfocused, such as
                    // setting Text in code, never show the icon.
                    this.SetClearIconVisibility(String.Concat(eventArgs.Text) != String.Empty);
                }
            };
            this.ClearIconIsVisible = false;
            this.ClearDrawable = this.Resources.GetDrawable(Resource.Drawable.baseline_clear, this.Context.Theme);
            // SetCompoundDrawables uses the drawable's own bounds, so they are set to its
            // intrinsic size for the icon to appear at full size.
            this.ClearDrawable.SetBounds(0, 0, this.ClearDrawable.IntrinsicWidth, this.ClearDrawable.IntrinsicHeight);
            // Keeps the view tall enough for the icon plus vertical padding; for example, 8 + 24 +
            // 8 gives a minimum of 40 px.
            var newHeight = this.PaddingTop + this.ClearDrawable.IntrinsicHeight + this.PaddingBottom;
            if (this.SuggestedMinimumHeight < newHeight)
            {
                this.SetMinimumHeight(newHeight);
            }
        }

        #endregion Constructors

        #region Methods

        public virtual void Clear()
        {
            this.Text = string.Empty;

            // Raised after the text is emptied, so handlers read the cleared state.
            this.TextCleared?.Invoke(this, new EventArgs());

            this.SetClearIconVisibility(false);
        }

        #endregion Methods

        #region Helpers

        protected void SetClearIconVisibility(Boolean visible)
        {
            // Index 2 is the right slot. The left, top and bottom drawables (0, 1, 3) are passed
            // back unchanged, so other compound drawables survive.
            var currentDrawables = this.GetCompoundDrawables();

            var newDrawables = visible ? this.ClearDrawable : null;
            this.ClearIconIsVisible = visible;

            this.SetCompoundDrawables(
                currentDrawables[0],
                currentDrawables[1],
                newDrawables,
                currentDrawables[3]
            );
        }

        #endregion Helpers
    }
}
