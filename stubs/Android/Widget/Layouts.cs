// Stand-in for the Android platform: LinearLayout, FrameLayout, RelativeLayout, ScrollView and RadioGroup with simple real measuring.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(-1, -1);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int w = 0, h = 0;
            var shown = children.Where(c => c.Visibility != ViewStates.Gone).ToList();
            foreach (var c in shown)
            {
                MeasureChildWithMargins(c, widthMeasureSpec, 0, heightMeasureSpec, 0);
                var m = (MarginLayoutParams)c.LayoutParameters;
                w = Math.Max(w, c.MeasuredWidth + m.LeftMargin + m.RightMargin);
                h = Math.Max(h, c.MeasuredHeight + m.TopMargin + m.BottomMargin);
            }
            MeasureContent(w, h, widthMeasureSpec, heightMeasureSpec);
            bool exactW = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Exactly, exactH = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Exactly;
            foreach (var c in shown)
            {
                var m = (MarginLayoutParams)c.LayoutParameters;
                bool mw = !exactW && m.Width == -1, mh = !exactH && m.Height == -1;
                if (!mw && !mh) continue;
                c.Measure(mw ? MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasuredWidth - PaddingLeft - PaddingRight - m.LeftMargin - m.RightMargin), MeasureSpecMode.Exactly) : MeasureSpec.MakeMeasureSpec(c.MeasuredWidth, MeasureSpecMode.Exactly),
                    mh ? MeasureSpec.MakeMeasureSpec(Math.Max(0, MeasuredHeight - PaddingTop - PaddingBottom - m.TopMargin - m.BottomMargin), MeasureSpecMode.Exactly) : MeasureSpec.MakeMeasureSpec(c.MeasuredHeight, MeasureSpecMode.Exactly));
            }
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            foreach (var c in children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                var lp = c.LayoutParameters as LayoutParams;
                var g = lp?.Gravity ?? GravityFlags.NoGravity;
                int spaceW = Width - PaddingLeft - PaddingRight - lp.LeftMargin - lp.RightMargin, spaceH = Height - PaddingTop - PaddingBottom - lp.TopMargin - lp.BottomMargin;
                int x = PaddingLeft + lp.LeftMargin + Attr.Place(g, 0, spaceW, c.MeasuredWidth), y = PaddingTop + lp.TopMargin + Attr.Place(g, 4, spaceH, c.MeasuredHeight);
                c.Layout(x, y, x + c.MeasuredWidth, y + c.MeasuredHeight);
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public GravityFlags Gravity = GravityFlags.NoGravity;
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { if (source is LayoutParams f) Gravity = f.Gravity; }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                foreach (var (k, v) in Attr.Map(attrs)) if (k == "android:layout_gravity") Gravity = Attr.Gravity(v);
            }
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            foreach (var (k, v) in Attr.Map(attrs))
                if (k == "android:orientation") orientation = v == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
                else if (k == "android:gravity") Gravity = Attr.Gravity(v);
                else if (k == "android:weightSum") WeightSum = Attr.Float(v);
        }
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        Orientation orientation;
        public Orientation Orientation { get => orientation; set { orientation = value; RequestLayout(); } }
        public GravityFlags Gravity { get; set; } = GravityFlags.Start | GravityFlags.Top;
        public float WeightSum { get; set; } = -1;

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() =>
            orientation == Orientation.Horizontal ? new LayoutParams(-2, -2) : new LayoutParams(-1, -2);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        /// <summary>
        /// Unlike Android's LinearLayout, this stub does not handle baseline alignment, dividers or
        /// measureWithLargestChild.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            bool v = orientation == Orientation.Vertical;
            int mainSpec = v ? heightMeasureSpec : widthMeasureSpec, crossSpec = v ? widthMeasureSpec : heightMeasureSpec;
            var mainMode = MeasureSpec.GetMode(mainSpec);
            int padMain = v ? PaddingTop + PaddingBottom : PaddingLeft + PaddingRight, padCross = v ? PaddingLeft + PaddingRight : PaddingTop + PaddingBottom;
            int total = 0, cross = 0;
            float weights = 0;
            var shown = children.Where(c => c.Visibility != ViewStates.Gone).ToList();
            var skipped = new HashSet<View>();
            (int m1, int m2, int c1, int c2, int mainDim, int crossDim) M(View c)
            {
                var l = (LayoutParams)c.LayoutParameters;
                return v ? (l.TopMargin, l.BottomMargin, l.LeftMargin, l.RightMargin, l.Height, l.Width) : (l.LeftMargin, l.RightMargin, l.TopMargin, l.BottomMargin, l.Width, l.Height);
            }
            void MeasureAxes(View c, int main, int crossS) { if (v) c.Measure(crossS, main); else c.Measure(main, crossS); }
            int Main(View c) => v ? c.MeasuredHeight : c.MeasuredWidth;
            int Cross(View c) => v ? c.MeasuredWidth : c.MeasuredHeight;
            foreach (var c in shown)
            {
                var (m1, m2, c1, c2, mainDim, crossDim) = M(c);
                float w = ((LayoutParams)c.LayoutParameters).Weight;
                weights += w;
                if (mainMode == MeasureSpecMode.Exactly && mainDim == 0 && w > 0) { skipped.Add(c); total += m1 + m2; continue; }
                MeasureAxes(c, GetChildMeasureSpec(mainSpec, padMain + m1 + m2 + total, mainDim == 0 && w > 0 ? -2 : mainDim), GetChildMeasureSpec(crossSpec, padCross + c1 + c2, crossDim));
                total += Main(c) + m1 + m2;
                cross = Math.Max(cross, Cross(c) + c1 + c2);
            }
            int minMain = v ? SuggestedMinimumHeight : SuggestedMinimumWidth;
            int mainSize = ResolveSize(Math.Max(total + padMain, minMain), mainSpec);
            int remaining = mainSize - padMain - total;
            if (skipped.Count > 0 || (weights > 0 && remaining != 0 && mainMode != MeasureSpecMode.Unspecified))
            {
                float wsum = WeightSum > 0 ? WeightSum : weights;
                total = 0; cross = 0;
                foreach (var c in shown)
                {
                    var (m1, m2, c1, c2, mainDim, crossDim) = M(c);
                    float w = ((LayoutParams)c.LayoutParameters).Weight;
                    if (w > 0 && wsum > 0)
                    {
                        int share = (int)(remaining * w / wsum);
                        remaining -= share; wsum -= w;
                        int size = Math.Max(0, (skipped.Contains(c) ? 0 : Main(c)) + share);
                        MeasureAxes(c, MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly), GetChildMeasureSpec(crossSpec, padCross + c1 + c2, crossDim));
                    }
                    total += Main(c) + m1 + m2;
                    cross = Math.Max(cross, Cross(c) + c1 + c2);
                }
                if (mainMode != MeasureSpecMode.Exactly) mainSize = ResolveSize(Math.Max(total + padMain, minMain), mainSpec);
            }
            int crossSize = ResolveSize(Math.Max(cross + padCross, v ? SuggestedMinimumWidth : SuggestedMinimumHeight), crossSpec);
            if (MeasureSpec.GetMode(crossSpec) != MeasureSpecMode.Exactly)
                foreach (var c in shown)
                {
                    var (m1, m2, c1, c2, mainDim, crossDim) = M(c);
                    if (crossDim == -1)
                        MeasureAxes(c, MeasureSpec.MakeMeasureSpec(Main(c), MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(Math.Max(0, crossSize - padCross - c1 - c2), MeasureSpecMode.Exactly));
                }
            SetMeasuredDimension(v ? crossSize : mainSize, v ? mainSize : crossSize);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            bool v = orientation == Orientation.Vertical;
            var shown = children.Where(c => c.Visibility != ViewStates.Gone).ToList();
            int total = shown.Sum(c => { var p = (LayoutParams)c.LayoutParameters; return v ? c.MeasuredHeight + p.TopMargin + p.BottomMargin : c.MeasuredWidth + p.LeftMargin + p.RightMargin; });
            int pos = v ? PaddingTop + Attr.Place(Gravity, 4, Height - PaddingTop - PaddingBottom, total) : PaddingLeft + Attr.Place(Gravity, 0, Width - PaddingLeft - PaddingRight, total);
            foreach (var c in shown)
            {
                var p = (LayoutParams)c.LayoutParameters;
                var g = p.Gravity != GravityFlags.NoGravity ? p.Gravity : Gravity;
                if (v)
                {
                    int x = PaddingLeft + p.LeftMargin + Attr.Place(g, 0, Width - PaddingLeft - PaddingRight - p.LeftMargin - p.RightMargin, c.MeasuredWidth);
                    pos += p.TopMargin;
                    c.Layout(x, pos, x + c.MeasuredWidth, pos + c.MeasuredHeight);
                    pos += c.MeasuredHeight + p.BottomMargin;
                }
                else
                {
                    int y = PaddingTop + p.TopMargin + Attr.Place(g, 4, Height - PaddingTop - PaddingBottom - p.TopMargin - p.BottomMargin, c.MeasuredHeight);
                    pos += p.LeftMargin;
                    c.Layout(pos, y, pos + c.MeasuredWidth, y + c.MeasuredHeight);
                    pos += c.MeasuredWidth + p.RightMargin;
                }
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public float Weight;
            public GravityFlags Gravity = GravityFlags.NoGravity;
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { if (source is LayoutParams l) { Weight = l.Weight; Gravity = l.Gravity; } }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                foreach (var (k, v) in Attr.Map(attrs))
                    if (k == "android:layout_weight") Weight = Attr.Float(v);
                    else if (k == "android:layout_gravity") Gravity = Attr.Gravity(v);
            }
        }
    }

    public class RadioGroup : LinearLayout
    {
        bool protect;
        /// <summary>
        /// This is the only constructor, so inflating a RadioGroup from XML fails in this stub,
        /// because the inflater looks for a (Context, IAttributeSet) constructor that Android
        /// provides. Android's check(), clearCheck() and checked-change listener are also absent.
        /// </summary>
        public RadioGroup(Context context) : base(context) { Orientation = Orientation.Vertical; }

        public int CheckedRadioButtonId { get; private set; } = NoId;

        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
            if (!(child is RadioButton rb)) return;
            if (rb.Id == NoId) rb.Id = GenerateViewId();
            rb.groupListener = (b, isChecked) =>
            {
                if (protect) return;
                protect = true;
                if (isChecked && CheckedRadioButtonId != NoId && CheckedRadioButtonId != b.Id) Uncheck(CheckedRadioButtonId);
                protect = false;
                SetCheckedId(isChecked ? b.Id : CheckedRadioButtonId == b.Id ? NoId : CheckedRadioButtonId);
            };
            if (rb.Checked)
            {
                protect = true;
                if (CheckedRadioButtonId != NoId) Uncheck(CheckedRadioButtonId);
                protect = false;
                SetCheckedId(rb.Id);
            }
        }
        public override void OnViewRemoved(View child)
        {
            if (child is RadioButton rb) { rb.groupListener = null; if (rb.Id == CheckedRadioButtonId) CheckedRadioButtonId = NoId; }
            base.OnViewRemoved(child);
        }
        void Uncheck(int id) { if (FindViewById(id) is CompoundButton cb) cb.Checked = false; }
        void SetCheckedId(int id) => CheckedRadioButtonId = id;

        public new class LayoutParams : LinearLayout.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class ScrollView : FrameLayout
    {
        float lastY;
        bool dragging;
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        int Range => ChildCount == 0 ? 0 : Math.Max(0, GetChildAt(0).Height - (Height - PaddingTop - PaddingBottom));

        /// <summary>
        /// The child's height is always measured unspecified, and there is no fillViewport option.
        /// Android's ScrollView can stretch the child to fill the viewport.
        /// </summary>
        protected override void MeasureChildWithMargins(View child, int parentWidthMeasureSpec, int widthUsed, int parentHeightMeasureSpec, int heightUsed)
        {
            var m = (MarginLayoutParams)child.LayoutParameters;
            child.Measure(GetChildMeasureSpec(parentWidthMeasureSpec, PaddingLeft + PaddingRight + m.LeftMargin + m.RightMargin + widthUsed, m.Width),
                MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
        }
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            ScrollTo(ScrollX, ScrollY);
        }
        public override void ScrollTo(int x, int y) => base.ScrollTo(x, Math.Max(0, Math.Min(y, Range)));

        public override bool OnInterceptTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down: lastY = e.GetY(); dragging = false; break;
                case MotionEventActions.Move:
                    if (!dragging && Math.Abs(e.GetY() - lastY) > ViewConfiguration.Get(Context).ScaledTouchSlop)
                    {
                        dragging = true; lastY = e.GetY();
                        Parent?.RequestDisallowInterceptTouchEvent(true);
                    }
                    break;
                case MotionEventActions.Up: case MotionEventActions.Cancel: dragging = false; break;
            }
            return dragging;
        }
        /// <summary>
        /// Releasing only ends the drag. There is no fling, smooth scrolling or edge glow as in
        /// Android's ScrollView.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    if (ChildCount == 0) return false;
                    lastY = e.GetY(); dragging = false;
                    break;
                case MotionEventActions.Move:
                    float delta = lastY - e.GetY();
                    int slop = ViewConfiguration.Get(Context).ScaledTouchSlop;
                    if (!dragging && Math.Abs(delta) > slop)
                    {
                        dragging = true;
                        Parent?.RequestDisallowInterceptTouchEvent(true);
                        delta += delta > 0 ? -slop : slop;
                    }
                    if (dragging) { lastY = e.GetY(); ScrollTo(ScrollX, ScrollY + (int)delta); }
                    break;
                case MotionEventActions.Up: case MotionEventActions.Cancel: dragging = false; break;
            }
            return true;
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7, AlignBottom = 8, AlignParentLeft = 9,
        AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15,
        StartOf = 16, EndOf = 17, AlignStart = 18, AlignEnd = 19, AlignParentStart = 20, AlignParentEnd = 21
    }

    public class RelativeLayout : ViewGroup
    {
        public const int True = -1;
        readonly Dictionary<View, (int l, int t, int r, int b)> frames = new Dictionary<View, (int, int, int, int)>();
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(-2, -2);
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p) => new LayoutParams(p);
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p) => p is LayoutParams;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            RuleLayout.Measure(this, widthMeasureSpec, heightMeasureSpec, frames, true, c =>
            {
                var r = ((LayoutParams)c.LayoutParameters).rules;
                // Start and end rules count as left and right whatever the layout direction,
                // whereas Android resolves start and end by the layout direction.
                int R(LayoutRules a, LayoutRules b) => r[(int)a] != 0 ? r[(int)a] : r[(int)b];
                RuleLayout.Axis h = RuleLayout.None, v = RuleLayout.None;
                if (R(LayoutRules.AlignParentLeft, LayoutRules.AlignParentStart) != 0) h.S = 0;
                if (R(LayoutRules.AlignLeft, LayoutRules.AlignStart) is int al && al > 0) h.S = al;
                if (R(LayoutRules.RightOf, LayoutRules.EndOf) is int ro && ro > 0) { h.S = ro; h.SToEnd = true; }
                if (R(LayoutRules.AlignParentRight, LayoutRules.AlignParentEnd) != 0) { h.E = 0; h.EToEnd = true; }
                if (R(LayoutRules.AlignRight, LayoutRules.AlignEnd) is int ar && ar > 0) { h.E = ar; h.EToEnd = true; }
                if (R(LayoutRules.LeftOf, LayoutRules.StartOf) is int lo && lo > 0) h.E = lo;
                if (r[(int)LayoutRules.AlignParentTop] != 0) v.S = 0;
                if (r[(int)LayoutRules.AlignTop] > 0) v.S = r[(int)LayoutRules.AlignTop];
                if (r[(int)LayoutRules.Below] > 0) { v.S = r[(int)LayoutRules.Below]; v.SToEnd = true; }
                if (r[(int)LayoutRules.AlignParentBottom] != 0) { v.E = 0; v.EToEnd = true; }
                if (r[(int)LayoutRules.AlignBottom] > 0) { v.E = r[(int)LayoutRules.AlignBottom]; v.EToEnd = true; }
                if (r[(int)LayoutRules.Above] > 0) v.E = r[(int)LayoutRules.Above];
                // AlignBaseline is read from XML but never turned into an anchor, so baseline
                // alignment has no effect here, unlike in Android.
                bool ch = r[(int)LayoutRules.CenterInParent] != 0 || r[(int)LayoutRules.CenterHorizontal] != 0, cv = r[(int)LayoutRules.CenterInParent] != 0 || r[(int)LayoutRules.CenterVertical] != 0;
                if (ch && h.S < 0 && h.E < 0) h = RuleLayout.Centered;
                if (cv && v.S < 0 && v.E < 0) v = RuleLayout.Centered;
                return (h, v);
            });
        protected override void OnLayout(bool changed, int l, int t, int r, int b) => RuleLayout.Layout(this, frames);

        /// <summary>
        /// Unlike Android's RelativeLayout.LayoutParams, this class has no addRule or removeRule
        /// methods.
        /// </summary>
        public new class LayoutParams : MarginLayoutParams
        {
            internal readonly int[] rules = new int[22];
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutParams(ViewGroup.LayoutParams source) : base(source) { if (source is LayoutParams l) rules = (int[])l.rules.Clone(); }
            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                foreach (var (k, v) in Attr.Map(attrs))
                {
                    if (!k.StartsWith("android:layout_")) continue;
                    var n = k.Substring(15).Replace("_", "").ToLowerInvariant();
                    n = n switch { "toleftof" => "leftof", "torightof" => "rightof", "tostartof" => "startof", "toendof" => "endof", _ => n };
                    foreach (LayoutRules rule in Enum.GetValues(typeof(LayoutRules)))
                        if (rule.ToString().ToLowerInvariant() == n) rules[(int)rule] = v == "true" ? True : v == "false" ? 0 : Attr.Id(v);
                }
            }
        }
    }

    // Places children by anchors to the parent's or a sibling's edges (RelativeLayout rules, ConstraintLayout constraints).
    internal static class RuleLayout
    {
        // S/E: -1 none, 0 the parent, else a sibling id; SToEnd/EToEnd: the anchor's far edge; Center: centre between S and E by Bias.
        public struct Axis { public int S, E; public bool SToEnd, EToEnd, Center; public float Bias; }
        public static readonly Axis None = new Axis { S = -1, E = -1, Bias = 0.5f };
        public static readonly Axis Centered = new Axis { S = 0, E = 0, EToEnd = true, Center = true, Bias = 0.5f };

        public static void Measure(ViewGroup g, int wSpec, int hSpec, Dictionary<View, (int l, int t, int r, int b)> frames, bool stretchBoth, Func<View, (Axis h, Axis v)> rules)
        {
            int padW = g.PaddingLeft + g.PaddingRight, padH = g.PaddingTop + g.PaddingBottom;
            int W = View.MeasureSpec.GetMode(wSpec) == MeasureSpecMode.Unspecified ? -1 : View.MeasureSpec.GetSize(wSpec) - padW;
            int H = View.MeasureSpec.GetMode(hSpec) == MeasureSpecMode.Unspecified ? -1 : View.MeasureSpec.GetSize(hSpec) - padH;
            Pass(g, W, H, frames, stretchBoth, rules);
            int cw = 0, ch = 0;
            foreach (var (c, f) in frames)
            {
                var (h, v) = rules(c);
                var m = (ViewGroup.MarginLayoutParams)c.LayoutParameters;
                cw = Math.Max(cw, h.E == 0 || h.Center ? c.MeasuredWidth + m.LeftMargin + m.RightMargin : f.r + m.RightMargin);
                ch = Math.Max(ch, v.E == 0 || v.Center ? c.MeasuredHeight + m.TopMargin + m.BottomMargin : f.b + m.BottomMargin);
            }
            g.MeasureContent(cw, ch, wSpec, hSpec);
            int fw = g.MeasuredWidth - padW, fh = g.MeasuredHeight - padH;
            if (fw != W || fh != H) Pass(g, fw, fh, frames, stretchBoth, rules);
        }

        static void Pass(ViewGroup g, int W, int H, Dictionary<View, (int l, int t, int r, int b)> frames, bool stretchBoth, Func<View, (Axis h, Axis v)> rules)
        {
            frames.Clear();
            var visiting = new HashSet<View>();
            void Resolve(View c)
            {
                if (frames.ContainsKey(c) || !visiting.Add(c)) return;
                var (h, v) = rules(c);
                var m = (ViewGroup.MarginLayoutParams)c.LayoutParameters;
                int? Edge(int anchor, bool toEnd, bool horizontal)
                {
                    if (anchor < 0) return null;
                    if (anchor == 0) { int size = horizontal ? W : H; return toEnd ? (size < 0 ? (int?)null : size) : 0; }
                    var a = g.children.FirstOrDefault(x => x.Id == anchor && x != c);
                    if (a == null) return null;
                    Resolve(a);
                    if (!frames.TryGetValue(a, out var f)) return null;
                    return horizontal ? (toEnd ? f.r : f.l) : (toEnd ? f.b : f.t);
                }
                int? hs = Edge(h.S, h.SToEnd, true), he = Edge(h.E, h.EToEnd, true), vs = Edge(v.S, v.SToEnd, false), ve = Edge(v.E, v.EToEnd, false);
                int Spec(int dim, int? s, int? e, int size, int margins, bool center, out bool stretch)
                {
                    bool both = s != null && e != null;
                    stretch = both && (dim == 0 || (stretchBoth && !center));
                    if (stretch) return View.MeasureSpec.MakeMeasureSpec(Math.Max(0, e.Value - s.Value - margins), MeasureSpecMode.Exactly);
                    if (dim >= 0) return View.MeasureSpec.MakeMeasureSpec(dim, MeasureSpecMode.Exactly);
                    if (size < 0) return View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
                    return View.MeasureSpec.MakeMeasureSpec(Math.Max(0, size - margins), dim == -1 ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost);
                }
                c.Measure(Spec(m.Width, hs, he, W, m.LeftMargin + m.RightMargin, h.Center, out bool sw), Spec(m.Height, vs, ve, H, m.TopMargin + m.BottomMargin, v.Center, out bool sh));
                int Pos(int? s, int? e, int m1, int m2, int size, float bias, bool stretch)
                {
                    if (stretch || (s != null && e == null)) return s.Value + m1;
                    if (s == null && e != null) return e.Value - m2 - size;
                    if (s != null) return s.Value + m1 + (int)((e.Value - s.Value - m1 - m2 - size) * bias);
                    return m1;
                }
                int l = Pos(hs, he, m.LeftMargin, m.RightMargin, c.MeasuredWidth, h.Bias, sw), t = Pos(vs, ve, m.TopMargin, m.BottomMargin, c.MeasuredHeight, v.Bias, sh);
                frames[c] = (l, t, l + c.MeasuredWidth, t + c.MeasuredHeight);
            }
            foreach (var c in g.children) if (c.Visibility != ViewStates.Gone) Resolve(c);
        }

        public static void Layout(ViewGroup g, Dictionary<View, (int l, int t, int r, int b)> frames)
        {
            foreach (var (c, f) in frames)
                if (c.Parent == g && c.Visibility != ViewStates.Gone) c.Layout(g.PaddingLeft + f.l, g.PaddingTop + f.t, g.PaddingLeft + f.r, g.PaddingTop + f.b);
        }
    }
}
