/*
 * A FloatingActionButton that flips between two images on each click and reports each change.
 * Toggled is the single state: its setter swaps in DrawableToggled or DrawableDefault and raises
 * ToggleChanged, while each drawable setter repaints only when its drawable matches the current
 * state. Initialize reads android:src and toggledDrawable from the layout, assigns them through
 * those setters, then wires Click to Toggle.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Support.Design.Widget;
using Android.Util;

using Universal.Common.Forms;

namespace Universal.Android.Widget
{
    public class ToggleFloatingActionButton : FloatingActionButton, IToggle
    {
        protected bool mToggled;
        protected Drawable mDrawableDefault;
        protected Drawable mDrawableToggled;

        public event EventHandler<ToggleChangedEventArgs> ToggleChanged;

        public bool Toggled 
        {
            get
            {
                return mToggled;
            }
            set
            {
                // Assigning the current state is a no-op: the image does not change and
                // ToggleChanged is not raised.
                if (mToggled != value)
                {
                    mToggled = value;
                    if (mToggled)
                        SetImageDrawable(DrawableToggled);
                    else SetImageDrawable(DrawableDefault);

                    // Raised after the image swap, so handlers see both the new state and its
                    // picture.
                    ToggleChanged?.Invoke(this, new ToggleChangedEventArgs(mToggled));
                }
            }
        }

        public void Toggle()
        {
            Toggled = !Toggled;
        }

        public virtual Drawable DrawableDefault
        {
            get
            {
                return mDrawableDefault;
            }
            set
            {
                mDrawableDefault = value;
                // A new default image appears at once only while untoggled; otherwise it shows on
                // the next switch back.
                if (!Toggled)
                    SetImageDrawable(mDrawableDefault);
            }
        }

        public virtual Drawable DrawableToggled
        {
            get
            {
                return mDrawableToggled;
            }
            set
            {
                mDrawableToggled = value;
                // A new toggled image appears at once only while toggled; otherwise it waits for
                // the next toggle.
                if (Toggled)
                    SetImageDrawable(mDrawableToggled);
            }
        }

        /// <summary>
        /// Runtime wrapping constructor: Initialize is skipped, so no click handler is attached and
        /// neither drawable is loaded.
        /// </summary>
        public ToggleFloatingActionButton(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public ToggleFloatingActionButton(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public ToggleFloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public ToggleFloatingActionButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            // mToggled already starts false, so this assignment changes nothing and raises no
            // event; the image is set below by the DrawableDefault setter.
            Toggled = false;

            Drawable drawableDefault = null;
            Drawable drawableToggled = null;   

            if (attrs != null)
            {
                TypedArray attributes = Context.ObtainStyledAttributes(attrs, Resource.Styleable.ToggleFloatingActionButton);
                drawableDefault = attributes.GetDrawable(Resource.Styleable.ToggleFloatingActionButton_android_src);
                drawableToggled = attributes.GetDrawable(Resource.Styleable.ToggleFloatingActionButton_toggledDrawable);
                attributes.Recycle();
            }

            // Without attrs both drawables are null, and this assignment passes null to
            // SetImageDrawable because the button starts untoggled.
            DrawableDefault = drawableDefault;
            DrawableToggled = drawableToggled;

            // Every click flips the state, so ToggleChanged is raised on each click.
            Click += (object sender, EventArgs eventArgs) =>
            {
                Toggle();
            };
        }
    }
}
