/*
 * Turns a polyline into cubic Bézier curves, one for each pair of neighbouring points, each given
 * as start, two control points and end. Fewer than two points give an empty list.
 */
using System.Collections.Generic;

namespace Universal.Common.Mathematics.Extensions
{
    public static class BezierExtensions
    {
        public static List<((double, double), (double, double), (double, double), (double, double))> SmoothCubicBezier(this IList<(double, double)> points, double smoothing)
        {
            var curves = new List<((double, double), (double, double), (double, double), (double, double))>();
            for (int i = 0; i + 1 < points.Count; i++)
            {
                var previous = points[i > 0 ? i - 1 : i];
                var start = points[i];
                var end = points[i + 1];
                var next = points[i + 2 < points.Count ? i + 2 : i + 1];
                // The tangent runs through the neighbouring points and is scaled by smoothing; at
                // the first point, the point itself takes the place of previous. Points (0,0),
                // (1,0), (2,2) with smoothing 0.25 give control1 (0.25, 0) for the first curve.
                var control1 = (start.Item1 + (end.Item1 - previous.Item1) * smoothing, start.Item2 + (end.Item2 - previous.Item2) * smoothing);
                var control2 = (end.Item1 - (next.Item1 - start.Item1) * smoothing, end.Item2 - (next.Item2 - start.Item2) * smoothing);
                curves.Add((start, control1, control2, end));
            }
            return curves;
        }
    }
}
