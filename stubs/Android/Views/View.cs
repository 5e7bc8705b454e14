// Stand-in for the Android platform: View, the base of the view tree (state, events, measure/layout, focus, touch, drawing).
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    /// <summary>
    /// Imitates Android's View base class in managed code, holding frame, padding, visibility,
    /// focus, scroll and listener state on the object itself, with a few XML attributes read at
    /// construction, measure and layout as direct calls, touch and key events sent to handlers, and
    /// animations applied at once.
    /// </summary>
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = int.MinValue }
    public enum FocusSearchDirection { Down = 130 }
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, FillHorizontal = 7, CenterVertical = 16, Center = 17,
        Top = 48, Bottom = 80, FillVertical = 112, Fill = 119, Start = 8388611
    }

    public interface IViewParent : IJavaObject
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
        void RequestLayout();
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;
        static int nextId = 1;
        /// <summary>
        /// Simply increments a static counter; Android instead increments atomically and wraps
        /// before reaching the range used by resource ids.
        /// </summary>
        public static int GenerateViewId() => nextId++;

        internal ViewRoot root;
        internal int left, top, right, bottom;
        int measuredWidth, measuredHeight, minWidth, minHeight, scrollX, scrollY;
        int paddingLeft, paddingTop, paddingRight, paddingBottom;
        bool laidOut, pressed, focused;
        internal bool windowSized;
        ViewStates visibility;
        float alpha = 1, translationX, translationY;
        Drawable background;
        internal bool clickable, focusable, focusableInTouchMode;
        IOnTouchListener touchListener;
        EventHandler<TouchEventArgs> touch;
        EventHandler click;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        /// <summary>
        /// defStyleAttr and defStyleRes are ignored, and only the attributes named below are read;
        /// Android resolves all attributes through styles and the theme.
        /// </summary>
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
            var c = context;
            foreach (var (k, v) in Attr.Map(attrs))
                switch (k)
                {
                    case "android:id": Id = Attr.Id(v); break;
                    case "android:tag": Tag = new Java.Lang.String(v); break;
                    case "android:visibility": visibility = v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible; break;
                    case "android:enabled": Enabled = v == "true"; break;
                    case "android:clickable": clickable = v == "true"; break;
                    case "android:focusable": focusable = v == "true"; break;
                    case "android:focusableInTouchMode": focusableInTouchMode = v == "true"; if (focusableInTouchMode) focusable = true; break;
                    case "android:alpha": alpha = Attr.Float(v); break;
                    case "android:minHeight": minHeight = Attr.Dim(c, v); break;
                    case "android:minWidth": minWidth = Attr.Dim(c, v); break;
                    case "android:padding": paddingLeft = paddingTop = paddingRight = paddingBottom = Attr.Dim(c, v); break;
                    case "android:paddingLeft": case "android:paddingStart": paddingLeft = Attr.Dim(c, v); break;
                    case "android:paddingRight": case "android:paddingEnd": paddingRight = Attr.Dim(c, v); break;
                    case "android:paddingTop": paddingTop = Attr.Dim(c, v); break;
                    case "android:paddingBottom": paddingBottom = Attr.Dim(c, v); break;
                    case "android:paddingHorizontal": paddingLeft = paddingRight = Attr.Dim(c, v); break;
                    case "android:paddingVertical": paddingTop = paddingBottom = Attr.Dim(c, v); break;
                    case "android:background": background = Attr.Drawable(c, v); break;
                }
        }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; private set; }
        public Resources Resources => Context.Resources;
        public virtual int Id { get; set; } = NoId;
        public virtual Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public View RootView { get { var v = this; while (v.Parent is View p) v = p; return v; } }
        ViewGroup.LayoutParams layoutParams;
        public virtual ViewGroup.LayoutParams LayoutParameters { get => layoutParams; set { layoutParams = value; RequestLayout(); } }

        public virtual ViewStates Visibility
        {
            get => visibility;
            set
            {
                if (visibility == value) return;
                bool relayout = visibility == ViewStates.Gone || value == ViewStates.Gone;
                visibility = value;
                if (value != ViewStates.Visible && focused) ClearFocus();
                if (relayout) RequestLayout();
            }
        }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool FocusableInTouchMode { get => focusableInTouchMode; set { focusableInTouchMode = value; if (value) focusable = true; else if (focused) ClearFocus(); } }
        public virtual bool Pressed { get => pressed; set => pressed = value; }
        public virtual bool VerticalScrollBarEnabled { get; set; } = true;
        public virtual bool HorizontalScrollBarEnabled { get; set; } = true;

        public float Alpha { get => alpha; set => alpha = value; }
        public virtual float GetX() => left + translationX;
        public virtual float GetY() => top + translationY;
        public virtual void SetX(float x) => translationX = x - left;
        public virtual void SetY(float y) => translationY = y - top;

        public int Left { get => left; set => SetFrame(value, top, right, bottom); }
        public int Top { get => top; set => SetFrame(left, value, right, bottom); }
        public int Right { get => right; set => SetFrame(left, top, value, bottom); }
        public int Bottom { get => bottom; set => SetFrame(left, top, right, value); }
        public int Width => right - left;
        public int Height => bottom - top;
        public int MeasuredWidth => measuredWidth;
        public int MeasuredHeight => measuredHeight;
        public bool IsLaidOut => laidOut;
        public int ScrollX { get => scrollX; set => ScrollTo(value, scrollY); }
        public int ScrollY { get => scrollY; set => ScrollTo(scrollX, value); }

        public int PaddingLeft => paddingLeft;
        public int PaddingTop => paddingTop;
        public int PaddingRight => paddingRight;
        public int PaddingBottom => paddingBottom;
        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            paddingLeft = left; paddingTop = top; paddingRight = right; paddingBottom = bottom;
            RequestLayout();
        }
        public int MinimumHeight => minHeight;
        public void SetMinimumHeight(int minHeight) { this.minHeight = minHeight; RequestLayout(); }
        protected virtual int SuggestedMinimumHeight => Math.Max(minHeight, background?.IntrinsicHeight ?? 0);
        protected virtual int SuggestedMinimumWidth => Math.Max(minWidth, background?.IntrinsicWidth ?? 0);

        public Drawable Background { get => background; set { background = value; RequestLayout(); } }
        public virtual void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public virtual void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Resources.GetDrawable(resid, Context.Theme);

        // ---- tree lookups ----
        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;
        public View FindViewWithTag(Java.Lang.Object tag) => tag == null ? null : FindViewWithTagTraversal(tag);
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => Tag != null && (ReferenceEquals(Tag, tag) || Tag.Equals(tag)) ? this : null;

        // ---- measure & layout ----
        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
            public static int GetSize(int measureSpec) => measureSpec & 0x3FFFFFFF;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & unchecked((int)0xC0000000));
        }
        /// <summary>
        /// Always calls OnMeasure; Android skips it when the specs are unchanged and no layout was
        /// requested, and throws if OnMeasure never called SetMeasuredDimension.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { this.measuredWidth = measuredWidth; this.measuredHeight = measuredHeight; }
        public static int GetDefaultSize(int size, int measureSpec) => MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);
        public static int ResolveSize(int size, int measureSpec)
        {
            int s = MeasureSpec.GetSize(measureSpec);
            return MeasureSpec.GetMode(measureSpec) switch { MeasureSpecMode.Exactly => s, MeasureSpecMode.AtMost => Math.Min(size, s), _ => size };
        }
        // Measures from content: the content size plus padding, at least the suggested minimum.
        internal void MeasureContent(int contentWidth, int contentHeight, int widthSpec, int heightSpec) =>
            SetMeasuredDimension(ResolveSize(Math.Max(contentWidth + paddingLeft + paddingRight, SuggestedMinimumWidth), widthSpec),
                ResolveSize(Math.Max(contentHeight + paddingTop + paddingBottom, SuggestedMinimumHeight), heightSpec));

        public void Layout(int l, int t, int r, int b)
        {
            bool changed = SetFrame(l, t, r, b);
            laidOut = true;
            OnLayout(changed, l, t, r, b);
        }
        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        bool SetFrame(int l, int t, int r, int b)
        {
            if (left == l && top == t && right == r && bottom == b) return false;
            int oldW = Width, oldH = Height;
            left = l; top = t; right = r; bottom = b;
            if (oldW != Width || oldH != Height) OnSizeChanged(Width, Height, oldW, oldH);
            return true;
        }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        public virtual void RequestLayout()
        {
            if (Parent != null) Parent.RequestLayout();
            else root?.ScheduleTraversal();
        }

        // ---- drawing ----
        public virtual void Draw(Canvas canvas)
        {
            OnDraw(canvas);
        }
        protected virtual void OnDraw(Canvas canvas) { }

        // ---- scrolling ----
        public virtual void ScrollTo(int x, int y)
        {
            if (x == scrollX && y == scrollY) return;
            int ox = scrollX, oy = scrollY;
            scrollX = x; scrollY = y;
            OnScrollChanged(x, y, ox, oy);
        }
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) => ScrollChange?.Invoke(this, new ScrollChangeEventArgs(this, l, t, oldl, oldt));
        public event EventHandler<ScrollChangeEventArgs> ScrollChange;
        public class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY) { ScrollX = scrollX; ScrollY = scrollY; OldScrollX = oldScrollX; OldScrollY = oldScrollY; }
            public int ScrollX { get; }
            public int ScrollY { get; }
            public int OldScrollX { get; }
            public int OldScrollY { get; }
        }

        // ---- window & position ----
        public bool IsAttachedToWindow => root != null;
        public Android.OS.IBinder WindowToken => root?.Token;
        public virtual void GetLocationInWindow(int[] location)
        {
            float x = 0, y = 0;
            for (View v = this; v != null; v = v.Parent as View)
            {
                x += v.left + v.translationX; y += v.top + v.translationY;
                if (v.Parent is View p) { x -= p.scrollX; y -= p.scrollY; }
            }
            location[0] = (int)x; location[1] = (int)y;
        }
        public virtual void GetLocationOnScreen(int[] location)
        {
            GetLocationInWindow(location);
            var r = RootView.root;
            if (r != null) { location[0] += r.X; location[1] += r.Y; }
        }
        internal virtual void DispatchAttachedToWindow(ViewRoot r) { root = r; OnAttachedToWindow(); }
        internal virtual void DispatchDetachedFromWindow() { if (focused) ClearFocus(); OnDetachedFromWindow(); root = null; }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }

        /// <summary>
        /// Runs the action synchronously before returning; Android queues it on the UI thread to
        /// run later.
        /// </summary>
        public bool Post(Action action) { action(); return true; }

        // ---- focus ----
        public bool IsFocused => focused;
        public virtual bool HasFocus => focused;
        public virtual View FindFocus() => focused ? this : null;
        public bool RequestFocus() => RequestFocus(FocusSearchDirection.Down);
        public virtual bool RequestFocus(FocusSearchDirection direction)
        {
            // Always requires both focusable and focusableInTouchMode; Android asks for
            // focusableInTouchMode only when the device is in touch mode.
            if (!focusable || !focusableInTouchMode || visibility != ViewStates.Visible || !Enabled) return false;
            for (var p = Parent as View; p != null; p = p.Parent as View) if (p.visibility != ViewStates.Visible) return false;
            if (focused) return true;
            var old = RootView.FindFocus();
            old?.ClearFocusInternal();
            focused = true;
            OnFocusChanged(true, direction, null);
            return true;
        }
        public virtual void ClearFocus() => ClearFocusInternal();
        void ClearFocusInternal()
        {
            if (!focused) return;
            focused = false;
            OnFocusChanged(false, 0, null);
        }
        protected virtual void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction, Rect previouslyFocusedRect) =>
            FocusChange?.Invoke(this, new FocusChangeEventArgs(gainFocus));
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }

        // ---- clicks ----
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }
        public event EventHandler Click { add { click += value; clickable = true; } remove { click -= value; } }
        public virtual bool PerformClick()
        {
            if (click == null) return false;
            click(this, EventArgs.Empty);
            return true;
        }

        // ---- touch ----
        public event EventHandler<TouchEventArgs> Touch { add { touch += value; touchListener = null; } remove { touch -= value; } }
        public void SetOnTouchListener(IOnTouchListener l) { touchListener = l; touch = null; }
        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }
        public virtual bool DispatchTouchEvent(MotionEvent e) { EnsureRaw(e); return DispatchToSelf(e); }
        internal void EnsureRaw(MotionEvent e)
        {
            if (e.hasRaw) return;
            var loc = new int[2];
            GetLocationOnScreen(loc);
            e.SetRaw(loc[0] + e.GetX(), loc[1] + e.GetY());
        }
        internal bool DispatchToSelf(MotionEvent e)
        {
            if (Enabled)
            {
                if (touchListener != null && touchListener.OnTouch(this, e)) return true;
                if (touchListener == null && touch != null)
                {
                    var args = new TouchEventArgs(true, e);
                    touch(this, args);
                    if (args.Handled) return true;
                }
            }
            return OnTouchEvent(e);
        }
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled) { if (e.Action == MotionEventActions.Up) Pressed = false; return clickable; }
            if (!clickable) return false;
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    Pressed = true;
                    break;
                case MotionEventActions.Move:
                    int slop = ViewConfiguration.Get(Context).ScaledTouchSlop;
                    if (e.GetX() < -slop || e.GetY() < -slop || e.GetX() >= Width + slop || e.GetY() >= Height + slop) Pressed = false;
                    break;
                case MotionEventActions.Up:
                    if (pressed)
                    {
                        bool focusTaken = focusable && focusableInTouchMode && !focused && RequestFocus();
                        if (!focusTaken) PerformClick();
                        Pressed = false;
                    }
                    break;
                case MotionEventActions.Cancel:
                    Pressed = false;
                    break;
            }
            return true;
        }

        // ---- keys ----
        public event EventHandler<KeyEventArgs> KeyPress;
        public class KeyEventArgs : EventArgs
        {
            /// <summary>
            /// keyCode and e are dropped, so only Handled is kept; the Xamarin binding also exposes
            /// them as KeyCode and Event.
            /// </summary>
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; }
            public bool Handled { get; set; }
        }
        public virtual bool DispatchKeyEventPreIme(KeyEvent e) => FindFocus() is View f && f != this ? f.DispatchKeyEventPreIme(e) : OnKeyPreIme(e.KeyCode, e);
        public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e) => false;
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (FindFocus() is View f && f != this) return f.DispatchKeyEvent(e);
            if (KeyPress != null && Enabled)
            {
                var args = new KeyEventArgs(true, e.KeyCode, e);
                KeyPress(this, args);
                if (args.Handled) return true;
            }
            return e.Action == KeyEventActions.Down ? OnKeyDown(e.KeyCode, e) : OnKeyUp(e.KeyCode, e);
        }
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;

        // ---- animation ----
        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
        public Animations.Animation Animation { get; private set; }
        public void StartAnimation(Animations.Animation animation)
        {
            Animation = animation;
            var p = Parent as View;
            // Steps the animation to its end synchronously, reading its transformation once at the
            // start and once past the duration hint; Android advances it frame by frame while
            // drawing.
            animation.Initialize(Width, Height, p?.Width ?? 0, p?.Height ?? 0);
            long now = Environment.TickCount64;
            var t = new Transformation();
            if (animation.GetTransformation(now, t))
                animation.GetTransformation(now + Math.Max(1, animation.ComputeDurationHint()), t);
            if (Animation == animation) Animation = null;
        }
    }

    public class ViewConfiguration : Java.Lang.Object
    {
        readonly float density;
        ViewConfiguration(Context c) { density = c.Resources.DisplayMetrics.Density; }
        public static ViewConfiguration Get(Context context) => new ViewConfiguration(context);
        public static int LongPressTimeout { get; set; } = 500;
        public int ScaledTouchSlop => (int)(8 * density + 0.5f);
    }

    // Runs a view property animation to its end state at once; listeners hear start and end when the chain sets them or calls Start.
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        Animator.IAnimatorListener listener;
        bool pending;
        internal ViewPropertyAnimator(View view) { this.view = view; }
        public long Duration { get; private set; } = 300;
        public ViewPropertyAnimator SetDuration(long duration) { Duration = duration; return this; }
        /// <summary>
        /// Sets the final value immediately, and a listener hears start and end without delay;
        /// Android animates the property over Duration.
        /// </summary>
        ViewPropertyAnimator Apply(Action change)
        {
            change();
            pending = true;
            if (listener != null) Run();
            return this;
        }
        public ViewPropertyAnimator Alpha(float value) => Apply(() => view.Alpha = value);
        public ViewPropertyAnimator X(float value) => Apply(() => view.SetX(value));
        public ViewPropertyAnimator Y(float value) => Apply(() => view.SetY(value));
        public ViewPropertyAnimator SetListener(Animator.IAnimatorListener listener) { this.listener = listener; if (pending) Run(); return this; }
        public void Start() { if (pending) Run(); }
        void Run()
        {
            pending = false;
            var a = new ValueAnimator { Duration = Duration };
            listener?.OnAnimationStart(a);
            listener?.OnAnimationEnd(a);
        }
    }

    internal static class Attr
    {
        public static List<(string, string)> Map(IAttributeSet a)
        {
            var l = new List<(string, string)>();
            if (a != null) for (int i = 0; i < a.AttributeCount; i++) l.Add((a.GetAttributeName(i), a.GetAttributeValue(i)));
            return l;
        }
        public static int Dim(Context c, string v)
        {
            if (v == "match_parent" || v == "fill_parent") return -1;
            if (v == "wrap_content") return -2;
            if (v.StartsWith("@")) return 0;
            var f = ResourceTable.Dimension(v, c.Resources.DisplayMetrics);
            return (int)(f >= 0 ? f + 0.5f : f - 0.5f);
        }
        public static float Float(string v) => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        public static int Id(string v) => v == "parent" ? 0 : ResourceTable.GetIdentifier(null, v, true);
        public static string Text(Context c, string v) => v.StartsWith("@string/") ? c.Resources.GetString(Id(v)) : v;
        public static Color Color(Context c, string v) => new Color(v.StartsWith("@") ? (int)c.Resources.GetColor(Id(v)) : ResourceTable.Color(v));
        public static Drawable Drawable(Context c, string v) =>
            v.StartsWith("#") ? new ColorDrawable(new Color(ResourceTable.Color(v))) : v == "@null" ? null : c.Resources.GetDrawable(Id(v), c.Theme);
        public static GravityFlags Gravity(string v)
        {
            GravityFlags g = 0;
            foreach (var p in v.Split('|'))
                g |= p.Trim() switch
                {
                    "left" or "start" => GravityFlags.Left, "right" or "end" => GravityFlags.Right, "top" => GravityFlags.Top, "bottom" => GravityFlags.Bottom,
                    "center" => GravityFlags.Center, "center_vertical" => GravityFlags.CenterVertical, "center_horizontal" => GravityFlags.CenterHorizontal,
                    "fill" => GravityFlags.Fill, "fill_vertical" => GravityFlags.FillVertical, "fill_horizontal" => GravityFlags.FillHorizontal, _ => 0
                };
            return g;
        }
        // Offset of a child of size `size` in a box of size `space` for the gravity bits of one axis (mask 7 or 112).
        public static int Place(GravityFlags g, int axisShift, int space, int size)
        {
            int bits = ((int)g >> axisShift) & 7;
            return bits == 1 ? (space - size) / 2 : bits == 5 ? space - size : 0;
        }
    }
}
