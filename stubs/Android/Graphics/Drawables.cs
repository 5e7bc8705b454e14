// Stand-in for the Android platform: Android.Graphics.Drawables (+ .Shapes): intrinsic sizes, bounds and tint.
using Android.Content.Res;
using Android.Graphics.Drawables.Shapes;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        Rect bounds = new Rect();
        protected int? Tint;
        public Rect Bounds { get => bounds; set => SetBounds(value.Left, value.Top, value.Right, value.Bottom); }
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public void SetBounds(int left, int top, int right, int bottom) { bounds = new Rect(left, top, right, bottom); }
        public virtual void SetTint(int tintColor) => Tint = tintColor;
    }

    public class ResourceDrawable : Drawable
    {
        readonly int width, height;
        public ResourceDrawable(int resourceId, int intrinsicWidthPx, int intrinsicHeightPx) { ResourceId = resourceId; width = intrinsicWidthPx; height = intrinsicHeightPx; }
        public int ResourceId { get; }
        public override int IntrinsicWidth => width;
        public override int IntrinsicHeight => height;
        public override string ToString() => $"ResourceDrawable(0x{ResourceId:x8})";
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// The Resources argument is ignored, so the intrinsic size is the bitmap's raw pixel size;
        /// Android scales a bitmap's size from its density to the display density given by those
        /// resources.
        /// </summary>
        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    public class ShapeDrawable : Drawable
    {
        int width, height;
        public ShapeDrawable(Shape s) { Shape = s; }
        public Shape Shape { get; set; }
        public Paint Paint { get; } = new Paint(PaintFlags.AntiAlias);
        public void SetIntrinsicWidth(int width) => this.width = width;
        public void SetIntrinsicHeight(int height) => this.height = height;
        public override int IntrinsicWidth => width;
        public override int IntrinsicHeight => height;
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object { }

    public class RectShape : Shape { }

    public class OvalShape : RectShape { }
}
