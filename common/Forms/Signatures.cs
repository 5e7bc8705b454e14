/*
 * Holds a signature in one of two forms: as vector strokes, each a list of (x, y) points within a
 * set width and height, or as raw image bytes kept as given.
 */
using System.Collections.Generic;

namespace Universal.Common.Forms
{
    public class VectorSignature
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public List<List<(double, double)>> Segments { get; } = new List<List<(double, double)>>();

        public VectorSignature(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public void AddSegment(List<(double, double)> segment) => Segments.Add(segment);

        public void Clear() => Segments.Clear();
    }

    public class ImageSignature
    {
        public byte[] Bytes { get; }

        public ImageSignature(byte[] bytes)
        {
            Bytes = bytes;
        }
    }
}
