/*
 * Draws a VectorSignature onto an Android Canvas, and can also wipe a canvas to transparent. Every
 * segment of the signature is drawn separately with one shared stroke-style Paint. Segments of
 * four or more points are smoothed into cubic Bézier curves, shorter ones become straight lines,
 * and a lone point becomes a dot.
 */
using Android.Graphics;
using Universal.Common.Forms;
using Universal.Common.Mathematics.Extensions;

namespace Universal.Android.Extensions
{
    public static class CanvasExtensions
    {
        public static void Clear(this Canvas Canvas)
        {
            // Clear mode with a transparent colour sets every pixel to fully transparent instead
            // of blending over what is already there.
            Canvas.DrawColor(Color.Transparent, PorterDuff.Mode.Clear);
        }

        public static void DrawVectorSignature(this Canvas Canvas, VectorSignature vectorSignature)
        {
            // Defaults to a black stroke 4 pixels wide.
            DrawVectorSignature(Canvas, vectorSignature, Color.Black, 4);
        }

        public static void DrawVectorSignature(this Canvas Canvas, VectorSignature vectorSignature, Color strokeColor, float strokeWidth)
        {
            var paint = new Paint();

            // Stroke style outlines each path instead of filling the area it encloses.
            paint.SetStyle(Paint.Style.Stroke);
            paint.SetARGB(strokeColor.A, strokeColor.R, strokeColor.G, strokeColor.B);
            paint.StrokeWidth = strokeWidth;

            foreach (var segment in vectorSignature.Segments)
            {
                // Only segments of at least four points are smoothed.
                if (segment.Count >= (2 + 2))
                {
                    // In each returned tuple, Item1 is the start point, Item2 and Item3 are the
                    // control points and Item4 is the end point, as used by MoveTo and CubicTo
                    // below.
                    var bezierCurves = segment.SmoothCubicBezier(0.2);
                    foreach (var bezierCurve in bezierCurves)
                    {
                        var path = new Path();
                        path.MoveTo((float)bezierCurve.Item1.Item1, (float)bezierCurve.Item1.Item2);
                        path.CubicTo((float)bezierCurve.Item2.Item1, (float)bezierCurve.Item2.Item2, (float)bezierCurve.Item3.Item1, (float)bezierCurve.Item3.Item2, (float)bezierCurve.Item4.Item1, (float)bezierCurve.Item4.Item2);
                        Canvas.DrawPath(path, paint);
                    }
                }
                else
                {
                    // Two or three points give straight lines; a single point is drawn as a dot.
                    if (segment.Count >= 2)
                    {
                        // The loop stops one short of Count so segment[i + 1] stays in range:
                        // three points give two lines. An empty segment draws nothing.
                        for (int i = 0; i < segment.Count - 1; i++)
                        {
                            Canvas.DrawLine((float)segment[i].Item1, (float)segment[i].Item2, (float)segment[i + 1].Item1, (float)segment[i + 1].Item2, paint);
                        }
                    }
                    else if (segment.Count == 1)
                    {
                        Canvas.DrawPoint((float)segment[0].Item1, (float)segment[0].Item2, paint);
                    }
                }
            }
        }
    }
}
