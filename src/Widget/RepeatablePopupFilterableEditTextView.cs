/*
 * A repeating list of PopupFilterableEditText rows, built on RepeatableInputView, where every row
 * shares one element source and one string projection. Setting Elements or Projection stores the
 * value and pushes it into each row that already exists. The row constructor installed by the
 * Context-based constructors copies the stored values into rows created later, so old and new rows
 * stay in step. Value reads one value per row in child order; setting it clears all rows and adds
 * one row per item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Util;
using Android.Runtime;

using Universal.Android.Extensions;

namespace Universal.Android.Widget
{
    public class RepeatablePopupFilterableEditTextView : RepeatableInputView
    {
        /// <summary>
        /// Shared element source handed to every row. While it is null, newly built rows are given
        /// no element source at all.
        /// </summary>
        protected IEnumerable<object> mElements;
        protected Func<object, string> mProjection;

        public IEnumerable<object> Elements 
        { 
            get
            {
                return mElements;
            }
            set
            {
                mElements = value;
                // Only children that are RepeatableInputView.Row are updated, and each row's
                // InputView is cast to PopupFilterableEditText, so every row must have been built
                // by a constructor that returns that type. Unlike the row constructor, this setter
                // also passes a null value through to existing rows.
                var popups = this.RowViews
                                 .EnumerateChildren()
                                 .OfType<RepeatableInputView.Row>()
                                 .Select(x => (PopupFilterableEditText)x.InputView);
                foreach(var popup in popups)
                {
                    popup.Elements = mElements;
                }
            }
        }
        public Func<object, string> Projection 
        { 
            get
            {
                return mProjection;
            }
            set
            {
                mProjection = value;
                var popups = this.RowViews
                                 .EnumerateChildren()
                                 .OfType<RepeatableInputView.Row>()
                                 .Select(x => (PopupFilterableEditText)x.InputView);
                foreach (var popup in popups)
                {
                    popup.Projection = mProjection;
                }
            }
        }

        /// <summary>
        /// The getter is a deferred LINQ query, so each enumeration walks the rows as they are at
        /// that moment rather than when the property was read.
        /// </summary>
        public IEnumerable<object> Value
        {
            get
            {
                return this.RowViews
                           .EnumerateChildren()
                           .OfType<RepeatableInputView.Row>()
                           .Select(x => ((PopupFilterableEditText)x.InputView).Value);
            }
            set
            {
                // Rows are cleared first so the result holds exactly one row per item. For
                // example, setting three items on a view with five rows leaves three rows. A null
                // value throws at the foreach after the old rows are already gone.
                Clear();
                foreach(var item in value)
                {
                    ((PopupFilterableEditText)AddRow().InputView).Value = item;
                }
            }
        }

        /// <summary>
        /// This JNI handle constructor skips Initialize, so this class installs no RowConstructor
        /// on this path.
        /// </summary>
        public RepeatablePopupFilterableEditTextView(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public RepeatablePopupFilterableEditTextView(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public RepeatablePopupFilterableEditTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public RepeatablePopupFilterableEditTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            SetRowConstructor();
        }

        /// <summary>
        /// Virtual so a subclass can build rows differently, but Elements, Projection and Value
        /// still cast every row's input to PopupFilterableEditText.
        /// </summary>
        protected virtual void SetRowConstructor()
        {
            RowConstructor = 
            (Context context, IAttributeSet attributeSet, int defaultStyleAttribute, int defaultStyleResource, int index) =>
            {
                PopupFilterableEditText v = null;
                // Chooses the most specific PopupFilterableEditText constructor the arguments
                // allow. The four-argument form needs both style values to be nonzero, so
                // attributes with a style attribute of 0 and a nonzero style resource fall through
                // to the two-argument form.
                if (attributeSet != null && defaultStyleAttribute != 0 && defaultStyleResource != 0)
                {
                    v = new PopupFilterableEditText(context, attributeSet, defaultStyleAttribute, defaultStyleResource);
                }
                else if (attributeSet != null && defaultStyleAttribute != 0)
                {
                    v = new PopupFilterableEditText(context, attributeSet, defaultStyleAttribute);
                }
                else if (attributeSet != null)
                {
                    v = new PopupFilterableEditText(context, attributeSet);
                }
                else
                {
                    v = new PopupFilterableEditText(context);
                }
                
                // These null checks keep rows created before Elements or Projection is set from
                // being assigned null.
                if (mElements != null)
                {
                    v.Elements = mElements;
                }
                if (mProjection != null)
                {
                    v.Projection = mProjection;
                }
                return v;
            };
        }
    }
}
