// Stand-in for the Android platform: ViewGroup (children, layout params, touch dispatch with interception) and its layout params.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android's ViewGroup with a managed child list that hands layout parameters, window
    /// attachment, focus and id or tag lookups down to the children. Touch dispatch picks one child
    /// on Down and sends it later events until Up or Cancel, unless interception takes over.
    /// </summary>
    public interface IViewManager : IJavaObject
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveView(View view);
    }

    public abstract partial class ViewGroup : View, IViewParent, IViewManager
    {
        internal readonly List<View> children = new List<View>();
        View touchTarget;
        bool disallowIntercept;

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool ClipChildren { get; set; } = true;
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index) =>
            AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams() ?? throw new Java.Lang.IllegalArgumentException("generateDefaultLayoutParams() cannot return null"));
        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);
        public virtual void AddView(View child, int width, int height)
        {
            var p = GenerateDefaultLayoutParams();
            p.Width = width; p.Height = height;
            AddView(child, -1, p);
        }
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null) throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            if (child.Parent != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (!CheckLayoutParams(@params)) @params = GenerateLayoutParams(@params);
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
            child.LayoutParameters = @params;
            if (root != null) child.DispatchAttachedToWindow(root);
            OnViewAdded(child);
            RequestLayout();
        }
        public virtual void RemoveView(View view) { int i = children.IndexOf(view); if (i >= 0) RemoveViewAt(i); }
        public virtual void RemoveViewAt(int index)
        {
            var child = children[index];
            if (child.HasFocus) child.ClearFocus();
            if (touchTarget == child) touchTarget = null;
            children.RemoveAt(index);
            if (root != null) child.DispatchDetachedFromWindow();
            child.Parent = null;
            OnViewRemoved(child);
            RequestLayout();
        }
        public virtual void RemoveAllViews() { while (children.Count > 0) RemoveViewAt(children.Count - 1); }
        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p) => p;
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected virtual bool CheckLayoutParams(LayoutParams p) => p != null;

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var c in children) { var v = c.FindViewTraversal(id); if (v != null) return v; }
            return null;
        }
        internal override View FindViewWithTagTraversal(Java.Lang.Object tag)
        {
            var self = base.FindViewWithTagTraversal(tag);
            if (self != null) return self;
            foreach (var c in children) { var v = c.FindViewWithTagTraversal(tag); if (v != null) return v; }
            return null;
        }
        public override bool HasFocus => IsFocused || children.Exists(c => c.HasFocus);
        public override View FindFocus()
        {
            if (IsFocused) return this;
            foreach (var c in children) { var f = c.FindFocus(); if (f != null) return f; }
            return null;
        }
        public override bool RequestFocus(FocusSearchDirection direction)
        {
            if (base.RequestFocus(direction)) return true;
            if (Visibility != ViewStates.Visible) return false;
            foreach (var c in children) if (c.RequestFocus(direction)) return true;
            return false;
        }
        public override void ClearFocus()
        {
            base.ClearFocus();
            foreach (var c in children) c.ClearFocus();
        }

        internal override void DispatchAttachedToWindow(ViewRoot r)
        {
            base.DispatchAttachedToWindow(r);
            foreach (var c in children.ToArray()) c.DispatchAttachedToWindow(r);
        }
        internal override void DispatchDetachedFromWindow()
        {
            foreach (var c in children.ToArray()) c.DispatchDetachedFromWindow();
            base.DispatchDetachedFromWindow();
        }

        // ---- measuring helpers ----
        public static int GetChildMeasureSpec(int spec, int padding, int childDimension)
        {
            var mode = MeasureSpec.GetMode(spec);
            int size = Math.Max(0, MeasureSpec.GetSize(spec) - padding);
            if (childDimension >= 0) return MeasureSpec.MakeMeasureSpec(childDimension, MeasureSpecMode.Exactly);
            if (mode == MeasureSpecMode.Unspecified) return MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            if (childDimension == LayoutParams.MatchParent) return MeasureSpec.MakeMeasureSpec(size, mode);
            return MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.AtMost);
        }
        protected virtual void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
        {
            var lp = child.LayoutParameters;
            var m = lp as MarginLayoutParams;
            child.Measure(GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + (m?.LeftMargin + m?.RightMargin ?? 0) + widthUsed, lp.Width),
                GetChildMeasureSpec(parentHeightMeasureSpec, PaddingTop + PaddingBottom + (m?.TopMargin + m?.BottomMargin ?? 0) + heightUsed, lp.Height));
        }
        /// <summary>
        /// Has an empty body; in Android this method is abstract, so every subclass must lay out
        /// its children.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        // ---- touch ----
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            this.disallowIntercept = disallowIntercept;
            Parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }
        MotionEvent ForChild(MotionEvent e, View c)
        {
            var ce = MotionEvent.Obtain(e);
            ce.OffsetLocation(ScrollX - c.GetX(), ScrollY - c.GetY());
            return ce;
        }
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            EnsureRaw(e);
            var action = e.Action;
            if (action == MotionEventActions.Down) { touchTarget = null; disallowIntercept = false; }
            // Only one child is tracked as the touch target, so later pointers go to the same
            // child; Android keeps a separate target for each pointer and can split multi-touch
            // across children.
            bool intercepted = action == MotionEventActions.Down || touchTarget != null ? !disallowIntercept && OnInterceptTouchEvent(e) : true, dispatched = false;
            if (!intercepted && action == MotionEventActions.Down)
            {
                float x = e.GetX() + ScrollX, y = e.GetY() + ScrollY;
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    var c = children[i];
                    if (c.Visibility != ViewStates.Visible || x < c.GetX() || y < c.GetY() || x >= c.GetX() + c.Width || y >= c.GetY() + c.Height) continue;
                    if (c.DispatchTouchEvent(ForChild(e, c))) { touchTarget = c; dispatched = true; break; }
                }
            }
            bool handled;
            if (touchTarget == null) handled = DispatchToSelf(e);
            else if (intercepted)
            {
                var cancel = ForChild(e, touchTarget);
                cancel.Action = MotionEventActions.Cancel;
                touchTarget.DispatchTouchEvent(cancel);
                touchTarget = null;
                handled = true;
            }
            else handled = dispatched || touchTarget.DispatchTouchEvent(ForChild(e, touchTarget));
            if (action == MotionEventActions.Up || action == MotionEventActions.Cancel) { touchTarget = null; disallowIntercept = false; }
            return handled;
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public int Width, Height;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
            public LayoutParams(Context c, IAttributeSet attrs)
            {
                foreach (var (k, v) in Attr.Map(attrs))
                    if (k == "android:layout_width") Width = Attr.Dim(c, v);
                    else if (k == "android:layout_height") Height = Attr.Dim(c, v);
            }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public int LeftMargin, TopMargin, RightMargin, BottomMargin;
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m) SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
            }
            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                foreach (var (k, v) in Attr.Map(attrs))
                    switch (k)
                    {
                        case "android:layout_margin": LeftMargin = TopMargin = RightMargin = BottomMargin = Attr.Dim(c, v); break;
                        case "android:layout_marginLeft": case "android:layout_marginStart": LeftMargin = Attr.Dim(c, v); break;
                        case "android:layout_marginRight": case "android:layout_marginEnd": RightMargin = Attr.Dim(c, v); break;
                        case "android:layout_marginTop": TopMargin = Attr.Dim(c, v); break;
                        case "android:layout_marginBottom": BottomMargin = Attr.Dim(c, v); break;
                        case "android:layout_marginHorizontal": LeftMargin = RightMargin = Attr.Dim(c, v); break;
                        case "android:layout_marginVertical": TopMargin = BottomMargin = Attr.Dim(c, v); break;
                    }
            }
            public void SetMargins(int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
        }
    }
}
