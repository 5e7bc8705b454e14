// Stand-in for the Android platform: Android.Graphics.Drawables (+ .Shapes), drawn through Canvas.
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
        public abstract void Draw(Canvas canvas);
        public virtual void SetTint(int tintColor) => Tint = tintColor;
    }

    public class ResourceDrawable : Drawable
    {
        readonly int width, height;
        public ResourceDrawable(int resourceId, int intrinsicWidthPx, int intrinsicHeightPx) { ResourceId = resourceId; width = intrinsicWidthPx; height = intrinsicHeightPx; }
        public int ResourceId { get; }
        public override int IntrinsicWidth => width;
        public override int IntrinsicHeight => height;
        public override void Draw(Canvas canvas) { if (Tint is int t) canvas.DrawRect(Bounds, new Paint { Color = new Color(t) }); }
        public override string ToString() => $"ResourceDrawable(0x{ResourceId:x8})";
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; set; }
        public override void Draw(Canvas canvas) => canvas.DrawRect(Bounds, new Paint { Color = Tint is int t ? new Color(t) : Color });
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public Bitmap Bitmap { get; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
        public override void Draw(Canvas canvas) { if (Bitmap != null) canvas.DrawBitmap(Bitmap, null, Bounds, null); }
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
        public override void Draw(Canvas canvas)
        {
            var paint = Paint;
            if (Tint is int t) { paint = new Paint(PaintFlags.AntiAlias) { Color = new Color(t) }; paint.SetStyle(Paint.GetStyle()); }
            var save = canvas.Save();
            canvas.Translate(Bounds.Left, Bounds.Top);
            if (Shape != null) { Shape.Resize(Bounds.Width(), Bounds.Height()); Shape.Draw(canvas, paint); }
            else canvas.DrawRect(new RectF(0, 0, Bounds.Width(), Bounds.Height()), paint);
            canvas.Restore();
        }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
        public float Width { get; private set; }
        public float Height { get; private set; }
        public void Resize(float width, float height) { Width = width < 0 ? 0 : width; Height = height < 0 ? 0 : height; }
        public abstract void Draw(Canvas canvas, Paint paint);
    }

    public class RectShape : Shape
    {
        public override void Draw(Canvas canvas, Paint paint) => canvas.DrawRect(new RectF(0, 0, Width, Height), paint);
    }

    public class OvalShape : RectShape
    {
        public override void Draw(Canvas canvas, Paint paint) => canvas.DrawOval(new RectF(0, 0, Width, Height), paint);
    }
}
