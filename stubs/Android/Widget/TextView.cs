// Stand-in for the Android platform: TextView, EditText, Button and the compound (check/radio) buttons.
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "", hint;
        float textSize;
        readonly Drawable[] compound = new Drawable[4];
        IInputFilter[] filters = new IInputFilter[0];

        public TextView(Context context) : base(context) { Init(null); }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(attrs); }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(attrs); }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Init(attrs); }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        void Init(IAttributeSet attrs)
        {
            var c = Context;
            textSize = TypedValue.ApplyDimension(ComplexUnitType.Sp, 14, c.Resources.DisplayMetrics);
            foreach (var (k, v) in Attr.Map(attrs))
                switch (k)
                {
                    case "android:text": text = Attr.Text(c, v); break;
                    case "android:hint": hint = Attr.Text(c, v); break;
                    case "android:textSize": textSize = Attr.Dim(c, v); break;
                    case "android:textColor": CurrentTextColor = Attr.Color(c, v); break;
                    case "android:gravity": Gravity = Attr.Gravity(v); break;
                    case "android:textAppearance": SetTextAppearance(Attr.Id(v)); break;
                }
        }

        public string Text { get => text; set => SetText(value ?? "", true); }
        public string Hint { get => hint; set { hint = value; RequestLayout(); } }
        public void SetTextSize(ComplexUnitType unit, float size) { textSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics); RequestLayout(); }
        /// <summary>
        /// Starts as a fixed near-black color, whereas Android reads the default text color from
        /// the theme.
        /// </summary>
        public Color CurrentTextColor { get; private set; } = new Color(unchecked((int)0xDE000000));
        public void SetTextColor(Color color) => CurrentTextColor = color;
        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;
        public int CompoundDrawablePadding { get; set; }
        /// <summary>
        /// Sets only the text size, chosen by matching words in the style's name, and leaves color
        /// and typeface unchanged; Android applies every attribute of the style resource.
        /// </summary>
        public void SetTextAppearance(int resId)
        {
            var name = Android.Content.Res.ResourceTable.Find(resId).Name ?? "";
            float sp = name.Contains("Large") ? 22 : name.Contains("Medium") ? 18 : name.Contains("Small") ? 14 : name.Contains("Subhead") ? 16 : 0;
            if (sp > 0) SetTextSize(ComplexUnitType.Sp, sp);
        }
        public void SetMinHeight(int minPixels) => SetMinimumHeight(minPixels);

        public void SetFilters(IInputFilter[] filters) => this.filters = filters ?? throw new Java.Lang.IllegalArgumentException();

        public Drawable[] GetCompoundDrawables() => (Drawable[])compound.Clone();
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            compound[0] = left; compound[1] = top; compound[2] = right; compound[3] = bottom;
            RequestLayout();
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        // Replaces the whole text (setText) after the input filters, like Android, then tells the listeners and OnTextChanged.
        void SetText(string value, bool filter)
        {
            if (filter)
                foreach (var f in filters)
                {
                    var r = f.FilterFormatted(new Java.Lang.String(value), 0, value.Length, new SpannedString(""), 0, 0);
                    if (r != null) value = r.ToString();
                }
            Replace(0, text.Length, value);
        }
        void Replace(int start, int end, string value)
        {
            int before = end - start;
            text = text.Substring(0, start) + value + text.Substring(end);
            TextChanged?.Invoke(this, new TextChangedEventArgs(text, start, before, value.Length));
            OnTextChanged(new Java.Lang.String(text), start, before, value.Length);
            RequestLayout();
        }
        protected virtual void OnTextChanged(ICharSequence text, int start, int lengthBefore, int lengthAfter) { }

        /// <summary>
        /// Estimates wrapping by dividing the widest line's width by the available width and uses a
        /// fixed line height of 1.17 times the text size, while Android lays text out with
        /// StaticLayout, breaking at word boundaries and using the font's metrics.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var shown = string.IsNullOrEmpty(text) ? hint ?? "" : text;
            using var paint = new Paint { TextSize = textSize };
            var lines = shown.Split('\n');
            int textW = (int)System.Math.Ceiling(lines.Max(l => paint.MeasureText(l)));
            int dl = compound[0]?.Bounds.Width() ?? 0, dr = compound[2]?.Bounds.Width() ?? 0;
            int extraW = (dl > 0 ? dl + CompoundDrawablePadding : 0) + (dr > 0 ? dr + CompoundDrawablePadding : 0);
            int avail = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? int.MaxValue : MeasureSpec.GetSize(widthMeasureSpec) - PaddingLeft - PaddingRight - extraW;
            int lineCount = avail > 0 && textW > avail ? (int)System.Math.Ceiling(textW / (double)avail) + lines.Length - 1 : lines.Length;
            int lineH = (int)System.Math.Ceiling(textSize * 1.17f);
            int contentH = System.Math.Max(lineCount * lineH, System.Math.Max(compound[0]?.Bounds.Height() ?? 0, compound[2]?.Bounds.Height() ?? 0));
            contentH += (compound[1]?.Bounds.Height() ?? 0) + (compound[3]?.Bounds.Height() ?? 0);
            MeasureContent(System.Math.Min(textW, System.Math.Max(0, avail)) + extraW, contentH, widthMeasureSpec, heightMeasureSpec);
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Init(); }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(); }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Init(); }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Init(); }
        void Init()
        {
            focusable = focusableInTouchMode = clickable = true;
            int dp = (int)Context.Resources.DisplayMetrics.Density;
            // Uses fixed 4/12 dp padding and a 48 dp minimum height, where Android takes these
            // from the theme's EditText background.
            if (PaddingLeft + PaddingTop + PaddingRight + PaddingBottom == 0) SetPadding(4 * dp, 12 * dp, 4 * dp, 12 * dp);
            if (MinimumHeight == 0) SetMinimumHeight(48 * dp);
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { focusable = clickable = true; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { focusable = clickable = true; }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked, broadcasting;
        protected CompoundButton(Context context) : base(context) { Init(); }
        void Init()
        {
            int button = (int)(32 * Context.Resources.DisplayMetrics.Density);
            SetPadding(PaddingLeft + button, PaddingTop, PaddingRight, PaddingBottom);
            SetMinimumHeight(button);
        }

        internal Action<CompoundButton, bool> groupListener;
        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (broadcasting) return;
                broadcasting = true;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                groupListener?.Invoke(this, value);
                broadcasting = false;
            }
        }
        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        /// <summary>
        /// Discards the checked state it is given and has no IsChecked property, unlike the
        /// Xamarin.Android args, which carry the new state.
        /// </summary>
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { } }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public override void Toggle() { if (!Checked) base.Toggle(); }
    }
}
