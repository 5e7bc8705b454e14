/*
 * Renders a VectorSignature into a Bitmap with the signature's own width and height, and can wrap
 * that bitmap's bytes in an ImageSignature. Both conversions default to a black stroke 4 pixels
 * wide and draw onto a freshly cleared canvas.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Provider;
using Android.Support.Constraints;
using Android.Views;
using Universal.Common.Forms;

namespace Universal.Android.Extensions
{
    public static class VectorSignatureExtensions
    {
        public static Bitmap ToBitmap(this VectorSignature VectorSignature)
        {
            return ToBitmap(VectorSignature, Color.Black, 4);
        }

        public static Bitmap ToBitmap(this VectorSignature VectorSignature, Color strokeColor, float strokeWidth)
        {
            // ARGB_8888 keeps an alpha channel, so everything outside the strokes stays
            // transparent after Clear.
            var bitmap = Bitmap.CreateBitmap(VectorSignature.Width, VectorSignature.Height, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            canvas.Clear();

            canvas.DrawVectorSignature(VectorSignature, strokeColor, strokeWidth);

            return bitmap;
        }

        public static ImageSignature ToImageSignature(this VectorSignature VectorSignature)
        {
            return ToImageSignature(VectorSignature, Color.Black, 4);
        }

        public static ImageSignature ToImageSignature(this VectorSignature VectorSignature, Color strokeColor, float strokeWidth)
        {
            // Renders first, then converts the bitmap to bytes.
            return new ImageSignature(VectorSignature.ToBitmap(strokeColor, strokeWidth).ToByteArray());
        }
    }
}
