using System;

using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Universal.Android.Widget
{
    /// <summary>
    /// FilterableEditText over any object, listing its matches in a popup under the field, with
    /// Projection settable from outside. Projection falls back to ToString, as in SetElements.
    /// </summary>
    public class PopupFilterableEditText : FilterableEditText<object>
    {
        #region Properties

        public new Func<object, string> Projection { get => base.Projection; set => base.Projection = value; }

        #endregion Properties

        #region Constructors

        public PopupFilterableEditText(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public PopupFilterableEditText(Context context) : base(context)
        {
            Initialize();
        }

        public PopupFilterableEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PopupFilterableEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public PopupFilterableEditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        #endregion Constructors

        void Initialize()
        {
            Projection = x => x.ToString();
        }
    }
}
