using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Universal.Android.Widget
{
    /// <summary>
    /// Vertical list of rows, each holding one input view built by RowConstructor. The attributes
    /// and styles given to this view are handed on to every row's input view.
    /// </summary>
    public class RepeatableInputView : LinearLayout
    {
        #region Properties

        protected IAttributeSet mAttributeSet;
        protected int mDefaultStyleAttribute;
        protected int mDefaultStyleResource;

        /// <summary>
        /// Builds the input view of a new row; index is the row's position.
        /// </summary>
        public RowConstructorDelegate RowConstructor { get; set; }

        /// <summary>
        /// Holds the rows, in order.
        /// </summary>
        public ViewGroup RowViews { get; protected set; }

        #endregion Properties

        #region Constructors

        public RepeatableInputView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public RepeatableInputView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public RepeatableInputView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public RepeatableInputView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        public RepeatableInputView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs, defStyleAttr, defStyleRes);
        }

        #endregion Constructors

        #region Methods

        void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            mAttributeSet = attrs;
            mDefaultStyleAttribute = defStyleAttr;
            mDefaultStyleResource = defStyleRes;

            Orientation = Orientation.Vertical;
            RowViews = new LinearLayout(context) { Orientation = Orientation.Vertical };
            AddView(RowViews, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
        }

        /// <summary>
        /// Appends a row whose input view comes from RowConstructor, and returns it.
        /// </summary>
        public virtual Row AddRow()
        {
            var inputView = RowConstructor(Context, mAttributeSet, mDefaultStyleAttribute, mDefaultStyleResource, RowViews.ChildCount);
            var row = new Row(Context, inputView);
            RowViews.AddView(row);
            return row;
        }

        /// <summary>
        /// Removes every row.
        /// </summary>
        public virtual void Clear()
        {
            RowViews.RemoveAllViews();
        }

        #endregion Methods

        #region Row

        /// <summary>
        /// One line of the list, with its input view filling the width.
        /// </summary>
        public class Row : LinearLayout
        {
            public View InputView { get; protected set; }

            public Row(Context context, View inputView) : base(context)
            {
                Orientation = Orientation.Horizontal;
                InputView = inputView;
                AddView(inputView, new LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1));
            }
        }

        #endregion Row

        #region Delegates

        public delegate View RowConstructorDelegate(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, int index);

        #endregion Delegates
    }
}
