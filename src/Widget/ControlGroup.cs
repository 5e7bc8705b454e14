/*
 * A LinearLayout that relays its children's value changes as one event. When a child that
 * implements IValueChangedObservable is added, the group subscribes to its ValueChanged and raises
 * ChildValueChanged carrying that child. The subscription happens only in the AddView overload
 * taking an index and layout params; the other overloads just call the base method. Children that
 * do not implement the interface are added and laid out but not observed.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Universal.Common.Forms;

namespace Universal.Android.Widget
{
    public class ControlGroup
        : LinearLayout
    {
        #region Events

        /// <summary>
        /// Raised once per value change of any observed child, with the group as sender and the
        /// child in the event args.
        /// </summary>
        public event EventHandler<ChildValueChangedEventArgs> ChildValueChanged;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Runtime wrapping constructor for an existing Java object.
        /// </summary>
        public ControlGroup(
            IntPtr handle,
            JniHandleOwnership transfer
        ) : base(handle, transfer)
        {
        }

        public ControlGroup(
            Context context
        ) : base(context)
        {
            this.Initialize(context, null, 0, 0);
        }

        public ControlGroup(
            Context context,
            IAttributeSet attrs
        ) : base(context, attrs)
        {
            this.Initialize(context, attrs, 0, 0);
        }

        public ControlGroup(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr
        ) : base(context, attrs, defStyleAttr)
        {
            this.Initialize(context, attrs, defStyleAttr, 0);
        }

        public ControlGroup(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr,
            int defStyleRes
        ) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            this.Initialize(context, attrs, defStyleAttr, defStyleRes);
        }

        /// <summary>
        /// Has no setup of its own, though every public constructor still calls it.
        /// </summary>
        private void Initialize(
            Context context,
            IAttributeSet attrs,
            int defStyleAttr,
            int defStyleRes
        )
        {
        }

        #endregion Constructors

        #region Helpers

        #region Add Child

        /// <summary>
        /// Every AddView overload ends in AddView(child, index, params), which adds the child first and
        /// then subscribes, so each child is subscribed once and is already part of the group when its
        /// events can arrive.
        /// </summary>
        public override void AddView(
            View child
        )
        {
            base.AddView(child);
        }

        public override void AddView(
            View child,
            int index
        )
        {
            base.AddView(child, index);
        }

        public override void AddView(
            View child,
            int index,
            global::Android.Views.ViewGroup.LayoutParams @params
        )
        {
            // The child is added before subscribing, so a base call that throws leaves no handler
            // attached.
            base.AddView(child, index, @params);

            this.AddValueChangedListener(child);
        }

        public override void AddView(
            View child,
            int width,
            int height
        )
        {
            base.AddView(child, width, height);
        }

        public override void AddView(
            View child,
            global::Android.Views.ViewGroup.LayoutParams @params
        )
        {
            base.AddView(child, @params);
        }

        /// <summary>
        /// Returns true when the child was subscribed and false when it does not implement the
        /// interface; being virtual, it can be overridden by subclasses.
        /// </summary>
        protected virtual Boolean AddValueChangedListener(
            View child
        )
        {
            // Checks the runtime type, so a child passed as a plain View still qualifies if its
            // class implements the interface.
            if (typeof(IValueChangedObservable).IsAssignableFrom(child.GetType()))
            {
                ((IValueChangedObservable)child).ValueChanged += (sender, eventArgs) =>
                {
                    // The captured child, not the event's sender, goes into the args, so handlers
                    // get exactly the view that was added.
                    this.ChildValueChanged?.Invoke(this, new ChildValueChangedEventArgs(child));
                };
                return true;
            }
            return false;
        }

        #endregion Add Child

        #endregion Helpers

        #region Inner Types

        #region Event Classes

        public class ChildValueChangedEventArgs
            : EventArgs
        {
            #region Properties

            /// <summary>
            /// The child whose value changed, the same view that was passed to the group when it
            /// was added.
            /// </summary>
            public View ChildView { get; set; }

            #endregion Properties

            #region Constructors

            public ChildValueChangedEventArgs(
                View childView
            )
            {
                this.ChildView = childView;
            }

            #endregion
        }

        #endregion Event Classes

        #endregion Inner Types
    }
}
