// Stand-in for the Android platform: support-library widgets (RecyclerView, LinearLayoutManager, Toolbar, ConstraintLayout, FloatingActionButton, TextInputLayout).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;

    // Lays out one bound holder per adapter item in a row or column and scrolls them by an offset within the content range.
    public class RecyclerView : ViewGroup
    {
        public const int ScrollStateIdle = 0, ScrollStateDragging = 1, ScrollStateSettling = 2;
        Adapter adapter;
        LayoutManager layout;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        internal bool dataChanged;
        bool syncing;
        int offset, content;
        float lastX, lastY;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ScrollState { get; private set; }
        public virtual void SetAdapter(Adapter adapter)
        {
            this.adapter?.observers.Remove(this);
            foreach (var h in holders) RemoveView(h.ItemView);
            holders.Clear();
            offset = 0;
            this.adapter = adapter;
            adapter?.observers.Add(this);
            Sync();
        }
        public Adapter GetAdapter() => adapter;
        public virtual void SetLayoutManager(LayoutManager layout) { this.layout = layout; RequestLayout(); }
        /// <summary>
        /// With no layout manager set, items stack vertically here, whereas the real RecyclerView
        /// skips layout until a layout manager is attached.
        /// </summary>
        bool Horizontal => layout is LinearLayoutManager l && l.Orientation == LinearLayoutManager.Horizontal;

        internal void Sync()
        {
            if (adapter == null || syncing) return;
            syncing = true;
            bool changed = dataChanged;
            try
            {
                int count = adapter.ItemCount;
                while (holders.Count > count)
                {
                    var h = holders[holders.Count - 1];
                    holders.RemoveAt(holders.Count - 1);
                    RemoveView(h.ItemView);
                    changed = true;
                }
                if (dataChanged) for (int i = 0; i < holders.Count; i++) Bind(holders[i], i);
                dataChanged = false;
                // A holder is created and bound for every item up to ItemCount and kept, unlike
                // the real RecyclerView, which creates holders only for items in view and recycles
                // them as they scroll out.
                for (int i = holders.Count; i < count; i++)
                {
                    var h = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                    holders.Add(h);
                    Bind(h, i);
                    AddView(h.ItemView);
                    changed = true;
                }
            }
            finally { syncing = false; }
            if (changed) RequestLayout();
        }
        void Bind(ViewHolder h, int position) => adapter.OnBindViewHolder(h, position);

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(-2, -2);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        static int ScrollSpec(int spec, int padding, int dim)
        {
            var mode = MeasureSpec.GetMode(spec);
            if (dim >= 0) return MeasureSpec.MakeMeasureSpec(dim, MeasureSpecMode.Exactly);
            if (dim == -1 && mode != MeasureSpecMode.Unspecified) return MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasureSpec.GetSize(spec) - padding), mode);
            return MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
        }
        protected override void OnMeasure(int widthSpec, int heightSpec)
        {
            Sync();
            bool hor = Horizontal;
            int main = 0, cross = 0;
            foreach (var c in children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                var m = (MarginLayoutParams)c.LayoutParameters;
                int padW = PaddingLeft + PaddingRight + m.LeftMargin + m.RightMargin, padH = PaddingTop + PaddingBottom + m.TopMargin + m.BottomMargin;
                c.Measure(hor ? ScrollSpec(widthSpec, padW, m.Width) : GetChildMeasureSpec(widthSpec, padW, m.Width),
                    hor ? GetChildMeasureSpec(heightSpec, padH, m.Height) : ScrollSpec(heightSpec, padH, m.Height));
                main += hor ? c.MeasuredWidth + m.LeftMargin + m.RightMargin : c.MeasuredHeight + m.TopMargin + m.BottomMargin;
                cross = Math.Max(cross, hor ? c.MeasuredHeight + m.TopMargin + m.BottomMargin : c.MeasuredWidth + m.LeftMargin + m.RightMargin);
            }
            content = main;
            MeasureContent(hor ? main : cross, hor ? cross : main, widthSpec, heightSpec);
        }
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            offset = Math.Max(0, Math.Min(offset, MaxOffset));
            bool hor = Horizontal;
            int pos = (hor ? PaddingLeft : PaddingTop) - offset;
            foreach (var c in children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                var m = (MarginLayoutParams)c.LayoutParameters;
                if (hor) { pos += m.LeftMargin; c.Layout(pos, PaddingTop + m.TopMargin, pos + c.MeasuredWidth, PaddingTop + m.TopMargin + c.MeasuredHeight); pos += c.MeasuredWidth + m.RightMargin; }
                else { pos += m.TopMargin; c.Layout(PaddingLeft + m.LeftMargin, pos, PaddingLeft + m.LeftMargin + c.MeasuredWidth, pos + c.MeasuredHeight); pos += c.MeasuredHeight + m.BottomMargin; }
            }
        }

        int Viewport => Horizontal ? Width - PaddingLeft - PaddingRight : Height - PaddingTop - PaddingBottom;
        int MaxOffset => Math.Max(0, content - Viewport);
        int Extent => ChildCount == 0 ? 0 : Math.Min(Viewport, content);
        public int ComputeHorizontalScrollOffset() => Horizontal && ChildCount > 0 ? offset : 0;
        public int ComputeHorizontalScrollExtent() => Horizontal ? Extent : 0;

        public override void ScrollTo(int x, int y) { }
        /// <summary>
        /// The offset jumps to its target at once, and Settling then Idle are both reported within
        /// this call, whereas the real RecyclerView animates the scroll over later frames before
        /// going idle.
        /// </summary>
        public void SmoothScrollBy(int dx, int dy)
        {
            if ((Horizontal ? dx : dy) == 0) return;
            SetScrollState(ScrollStateSettling);
            ScrollInternal(dx, dy);
            SetScrollState(ScrollStateIdle);
        }
        bool ScrollInternal(int dx, int dy)
        {
            bool hor = Horizontal;
            int target = Math.Max(0, Math.Min(offset + (hor ? dx : dy), MaxOffset));
            int d = target - offset;
            if (d == 0) return false;
            int old = offset;
            offset = target;
            OnLayout(false, Left, Top, Right, Bottom);
            OnScrollChanged(hor ? offset : 0, hor ? 0 : offset, hor ? old : 0, hor ? 0 : old);
            int sx = hor ? d : 0, sy = hor ? 0 : d;
            foreach (var l in scrollListeners.ToArray()) l.OnScrolled(this, sx, sy);
            return true;
        }
        void SetScrollState(int state)
        {
            if (state == ScrollState) return;
            ScrollState = state;
            foreach (var l in scrollListeners.ToArray()) l.OnScrollStateChanged(this, state);
        }
        public void AddOnScrollListener(OnScrollListener listener) => scrollListeners.Add(listener);

        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down: lastX = e.GetX(); lastY = e.GetY(); break;
                case MotionEventActions.Move:
                    float delta = Horizontal ? lastX - e.GetX() : lastY - e.GetY();
                    if (ScrollState != ScrollStateDragging && Math.Abs(delta) > ViewConfiguration.Get(Context).ScaledTouchSlop)
                    {
                        lastX = e.GetX(); lastY = e.GetY();
                        Parent?.RequestDisallowInterceptTouchEvent(true);
                        SetScrollState(ScrollStateDragging);
                    }
                    break;
                case MotionEventActions.Up: case MotionEventActions.Cancel: if (ScrollState == ScrollStateDragging) SetScrollState(ScrollStateIdle); break;
            }
            return ScrollState == ScrollStateDragging;
        }
        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down: lastX = e.GetX(); lastY = e.GetY(); break;
                case MotionEventActions.Move:
                    float delta = Horizontal ? lastX - e.GetX() : lastY - e.GetY();
                    int slop = ViewConfiguration.Get(Context).ScaledTouchSlop;
                    if (ScrollState != ScrollStateDragging && Math.Abs(delta) > slop)
                    {
                        Parent?.RequestDisallowInterceptTouchEvent(true);
                        SetScrollState(ScrollStateDragging);
                        delta += delta > 0 ? -slop : slop;
                    }
                    if (ScrollState == ScrollStateDragging)
                    {
                        lastX = e.GetX(); lastY = e.GetY();
                        ScrollInternal(Horizontal ? (int)delta : 0, Horizontal ? 0 : (int)delta);
                    }
                    break;
                // Lifting the finger stops the scroll at once here, while the real RecyclerView
                // may fling with the release velocity and report Settling before Idle.
                case MotionEventActions.Up: case MotionEventActions.Cancel: SetScrollState(ScrollStateIdle); break;
            }
            return true;
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> observers = new List<RecyclerView>();
            protected Adapter() { }
            public abstract int ItemCount { get; }
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public virtual int GetItemViewType(int position) => 0;
            /// <summary>
            /// Each attached view rebinds and adds or removes holders synchronously inside this
            /// call, whereas the real RecyclerView only marks its views invalid and rebinds them in
            /// the next layout pass.
            /// </summary>
            public void NotifyDataSetChanged() { foreach (var r in observers.ToArray()) { r.dataChanged = true; r.Sync(); } }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null"); }
            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
            public View ItemView { get; set; }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener() { }
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager() { }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs) { }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0, Vertical = 1;
        public LinearLayoutManager(Context context) { }
        public int Orientation { get; set; } = Vertical;
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        /// <summary>
        /// Only stores the title; the real Toolbar also shows it in a child text view.
        /// </summary>
        public string Title { get; set; }
    }
}

namespace Android.Support.Design.Widget
{
    /// <summary>
    /// Adds nothing to ImageButton here, while the real button draws its own circular background
    /// and shadow.
    /// </summary>
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FloatingActionButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected FloatingActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
    }
}

namespace Android.Support.Constraints
{
    public class ConstraintLayout : ViewGroup
    {
        readonly Dictionary<View, (int l, int t, int r, int b)> frames = new Dictionary<View, (int, int, int, int)>();
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ConstraintLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ConstraintLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(-2, -2);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            RuleLayout.Measure(this, widthMeasureSpec, heightMeasureSpec, frames, false, c =>
            {
                var p = (LayoutParams)c.LayoutParameters;
                RuleLayout.Axis A(int s1, int s2, int e1, int e2, float bias)
                {
                    var a = RuleLayout.None;
                    a.Bias = bias;
                    if (s1 != LayoutParams.Unset) a.S = s1; else if (s2 != LayoutParams.Unset) { a.S = s2; a.SToEnd = true; }
                    if (e1 != LayoutParams.Unset) { a.E = e1; a.EToEnd = true; } else if (e2 != LayoutParams.Unset) a.E = e2;
                    a.Center = a.S >= 0 && a.E >= 0;
                    return a;
                }
                return (A(p.LeftToLeft, p.LeftToRight, p.RightToRight, p.RightToLeft, p.HorizontalBias), A(p.TopToTop, p.TopToBottom, p.BottomToBottom, p.BottomToTop, p.VerticalBias));
            });
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => RuleLayout.Layout(this, frames);

        public new class LayoutParams : MarginLayoutParams
        {
            public const int Unset = -1;
            public int LeftToLeft = Unset, LeftToRight = Unset, RightToLeft = Unset, RightToRight = Unset, TopToTop = Unset, TopToBottom = Unset, BottomToTop = Unset, BottomToBottom = Unset;
            public float HorizontalBias = 0.5f, VerticalBias = 0.5f;
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
                if (!(source is LayoutParams s)) return;
                LeftToLeft = s.LeftToLeft; LeftToRight = s.LeftToRight; RightToLeft = s.RightToLeft; RightToRight = s.RightToRight;
                TopToTop = s.TopToTop; TopToBottom = s.TopToBottom; BottomToTop = s.BottomToTop; BottomToBottom = s.BottomToBottom;
                HorizontalBias = s.HorizontalBias; VerticalBias = s.VerticalBias;
            }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                foreach (var (k, v) in Attr.Map(attrs))
                {
                    // Constraint attributes that the switch below does not name, such as baseline,
                    // circle or ratio, are dropped without notice here, though ConstraintLayout
                    // applies them.
                    if (!k.StartsWith("layout_constraint")) continue;
                    if (k.EndsWith("_bias")) { if (k.Contains("Horizontal")) HorizontalBias = Attr.Float(v); else VerticalBias = Attr.Float(v); continue; }
                    int id = Attr.Id(v);
                    // Start and End are read as Left and Right whatever the layout direction,
                    // unlike ConstraintLayout, which mirrors them in right-to-left layouts.
                    switch (k.Substring(17).Replace("Start", "Left").Replace("End", "Right"))
                    {
                        case "Left_toLeftOf": LeftToLeft = id; break;
                        case "Left_toRightOf": LeftToRight = id; break;
                        case "Right_toLeftOf": RightToLeft = id; break;
                        case "Right_toRightOf": RightToRight = id; break;
                        case "Top_toTopOf": TopToTop = id; break;
                        case "Top_toBottomOf": TopToBottom = id; break;
                        case "Bottom_toTopOf": BottomToTop = id; break;
                        case "Bottom_toBottomOf": BottomToBottom = id; break;
                    }
                }
            }
        }
    }
}
