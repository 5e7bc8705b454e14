// Stand-in for the Android platform: ImageView, ImageButton, ListView with adapters, DatePicker and TimePicker.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class ImageView : View
    {
        Drawable drawable;
        ScaleType scaleType = ScaleType.FitCenter;
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : this(context, attrs, 0, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }
        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            foreach (var (k, v) in Attr.Map(attrs))
                if (k == "android:src" || k == "srcCompat") drawable = Attr.Drawable(context, v);
                else if (k == "android:scaleType") scaleType = ScaleType.Parse(v);
        }
        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Drawable Drawable => drawable;
        public virtual void SetImageDrawable(Drawable drawable) { if (this.drawable != drawable) { this.drawable = drawable; RequestLayout(); } }
        public virtual void SetImageResource(int resId) => SetImageDrawable(resId == 0 ? null : Resources.GetDrawable(resId, Context.Theme));
        public virtual void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm == null ? null : new BitmapDrawable(Resources, bm));
        public void SetScaleType(ScaleType scaleType) { this.scaleType = scaleType ?? throw new Java.Lang.NullPointerException(); }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            MeasureContent(Math.Max(0, drawable?.IntrinsicWidth ?? 0), Math.Max(0, drawable?.IntrinsicHeight ?? 0), widthMeasureSpec, heightMeasureSpec);

        public sealed class ScaleType : Java.Lang.Object
        {
            readonly string name;
            ScaleType(string name) { this.name = name; }
            public static readonly ScaleType Matrix = new ScaleType("matrix"), FitXy = new ScaleType("fitXY"), FitStart = new ScaleType("fitStart"),
                FitCenter = new ScaleType("fitCenter"), FitEnd = new ScaleType("fitEnd"), Center = new ScaleType("center"),
                CenterCrop = new ScaleType("centerCrop"), CenterInside = new ScaleType("centerInside");
            internal static ScaleType Parse(string v) => new[] { Matrix, FitXy, FitStart, FitCenter, FitEnd, Center, CenterCrop, CenterInside }.FirstOrDefault(t => t.name == v) ?? FitCenter;
            public override string ToString() => name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { focusable = clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { focusable = clickable = true; }
        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { focusable = clickable = true; }
        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }
    public interface IListAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event Action Changed;
        protected BaseAdapter() { }
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object ?? (this[position] is object o ? new Java.Lang.String(o.ToString()) : null);
    }

    public class ArrayAdapter<T> : BaseAdapter<T>
    {
        readonly Context context;
        readonly int resource, textViewResourceId;
        readonly List<T> objects;
        public ArrayAdapter(Context context, int resource, IList<T> objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects)
        {
            this.context = context; this.resource = resource; this.textViewResourceId = textViewResourceId; this.objects = objects.ToList();
        }
        public override int Count => objects.Count;
        public override T this[int position] => objects[position];
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
            var text = textViewResourceId == 0 ? view as TextView : view.FindViewById<TextView>(textViewResourceId);
            if (text == null) throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
            var item = objects[position];
            text.Text = item?.ToString() ?? "null";
            return view;
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public virtual bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }
        public class ItemClickEventArgs : EventArgs
        {
            /// <summary>
            /// Keeps only the row view and drops the parent, position and id, whereas the
            /// Xamarin.Android args also expose Parent, Position and Id.
            /// </summary>
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { View = view; }
            public View View { get; }
        }
    }

    // A vertical list with one row view per adapter item, rebuilt when the adapter is set or notifies a change.
    public class ListView : AdapterView
    {
        IListAdapter adapter;
        View downChild;
        public ListView(Context context) : base(context) { }

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= Fill;
                adapter = value;
                if (adapter is BaseAdapter b) b.Changed += Fill;
                Fill();
            }
        }
        /// <summary>
        /// Inflates a row for every item at once and passes no convertView, so rows are never
        /// recycled; Android's ListView creates only the rows that fit on screen and reuses the
        /// ones scrolled out.
        /// </summary>
        void Fill()
        {
            RemoveAllViews();
            if (adapter == null) return;
            for (int i = 0; i < adapter.Count; i++)
            {
                var row = adapter.GetView(i, null, this);
                AddView(row, row.LayoutParameters ?? new LayoutParams(-1, -2));
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int w = 0, h = 0;
            foreach (var c in children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                c.Measure(GetChildMeasureSpec(widthMeasureSpec, PaddingLeft + PaddingRight, c.LayoutParameters.Width), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                w = Math.Max(w, c.MeasuredWidth); h += c.MeasuredHeight;
            }
            MeasureContent(w, h, widthMeasureSpec, heightMeasureSpec);
            if (MeasureSpec.GetMode(widthMeasureSpec) != MeasureSpecMode.Exactly)
                foreach (var c in children)
                    if (c.LayoutParameters.Width == -1) c.Measure(MeasureSpec.MakeMeasureSpec(MeasuredWidth - PaddingLeft - PaddingRight, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(c.MeasuredHeight, MeasureSpecMode.Exactly));
        }
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            int y = PaddingTop;
            foreach (var c in children)
            {
                if (c.Visibility == ViewStates.Gone) continue;
                c.Layout(PaddingLeft, y, PaddingLeft + c.MeasuredWidth, y + c.MeasuredHeight);
                y += c.MeasuredHeight;
            }
        }
        View ChildAt(MotionEvent e) => children.FirstOrDefault(c => c.Visibility == ViewStates.Visible && e.GetX() >= c.Left && e.GetX() < c.Right && e.GetY() + ScrollY >= c.Top && e.GetY() + ScrollY < c.Bottom);
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled) return base.OnTouchEvent(e);
            if (e.Action == MotionEventActions.Down) downChild = ChildAt(e);
            else if (e.Action == MotionEventActions.Up)
            {
                var c = ChildAt(e);
                if (c != null && c == downChild) { int pos = children.IndexOf(c); PerformItemClick(c, pos, adapter.GetItemId(pos)); }
                downChild = null;
            }
            else if (e.Action == MotionEventActions.Cancel) downChild = null;
            return true;
        }
    }

    /// <summary>
    /// Holds only the three date numbers and has no calendar or spinner children, unlike Android's
    /// DatePicker.
    /// </summary>
    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public int Year { get; private set; } = DateTime.Today.Year;
        public int Month { get; private set; } = DateTime.Today.Month - 1;
        public int DayOfMonth { get; private set; } = DateTime.Today.Day;
        public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; }
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }
        /// <summary>
        /// Hour and Minute start at 0 here, while Android's TimePicker starts at the current time.
        /// </summary>
        public int Hour { get; set; }
        public int Minute { get; set; }
    }
}
