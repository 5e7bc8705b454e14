namespace Universal.Android.Extensions
{
    using System;
    using System.IO;

    using global::Android.Graphics;

    /// <summary>
    /// Bitmap resizing and encoding helpers.
    /// </summary>
    public static class BitmapExtensions
    {
        /// <summary>
        /// Resize a bitmap
        /// </summary>
        /// <param name="Bitmap">Bitmap to resize</param>
        /// <param name="width">Width to resize to</param>
        /// <param name="height">Height to resize to</param>
        /// <returns>Resized bitmap</returns>
        public static Bitmap Resize(this Bitmap Bitmap, int width, int height)
        {
            if (Bitmap == null)
            {
                throw new ArgumentNullException("Provided bitmap is null.");
            }

            // Scales a mutable copy with the same config, so the source bitmap is left as it is.
            // Filtering is off.
            return Bitmap.CreateScaledBitmap(Bitmap.Copy(Bitmap.GetConfig(), true), width, height, false);
        }

        /// <summary>
        /// Resize a bitmap. Does not effect given bitmap instance.
        /// </summary>
        /// <param name="Bitmap">Bitmap to resize</param>
        /// <param name="pixels">Total number of pixels to resize to</param>
        /// <returns>Resized bitmap</returns>
        public static Bitmap Resize(this Bitmap Bitmap, int pixels)
        {
            if (Bitmap == null)
            {
                throw new ArgumentNullException("Provided bitmap is null.");
            }

            var totalPixels = Bitmap.Width * Bitmap.Height;

            // The factor keeps the aspect ratio while width*height nears the target. For example,
            // 4000x3000 (12,000,000) to 3,000,000 pixels gives sqrt(0.25) = 0.5, so 2000x1500. The
            // int casts truncate, so the result can fall slightly under the target.
            var normo = Math.Sqrt((double)pixels / totalPixels);
            var width = (int)(normo * Bitmap.Width);
            var height = (int)(normo * Bitmap.Height);

            return Bitmap.Resize(width, height);
        }

        /// <summary>
        /// Convert Bitmap to MemoryStream
        /// </summary>
        /// <param name="Bitmap">Bitmap to convert</param>
        /// <returns>MemoryStream instance containing bitmap data</returns>
        public static MemoryStream ToMemoryStream(this Bitmap Bitmap)
        {
            return Bitmap.ToMemoryStream(Bitmap.CompressFormat.Png);
        }

        /// <summary>
        /// Convert Bitmap to MemoryStream
        /// </summary>
        /// <param name="Bitmap">Bitmap to convert</param>
        /// <param name="format">Bitmap format</param>
        /// <returns>MemoryStream instance containing bitmap data</returns>
        public static MemoryStream ToMemoryStream(this Bitmap Bitmap, Bitmap.CompressFormat format)
        {
            MemoryStream memoryStream = new MemoryStream();
            // PNG is lossless and ignores the quality argument. Lossy formats read 100 as highest
            // quality. The stream is left positioned at its end, so seek to 0 before reading it;
            // ToArray is unaffected.
            Bitmap.Compress(format, 100, memoryStream);
            return memoryStream;
        }

        /// <summary>
        /// Convert Bitmap to byte array
        /// </summary>
        /// <param name="Bitmap">Bitmap to convert</param>
        /// <returns>Byte array representing Bitmap</returns>
        public static byte[] ToByteArray(this Bitmap Bitmap)
        {
            return Bitmap.ToMemoryStream().ToArray();
        }

        /// <summary>
        /// Convert Bitmap to byte array
        /// </summary>
        /// <param name="Bitmap">Bitmap to convert</param>
        /// <param name="format">Bitmap format</param>
        /// <returns>Byte array representing Bitmap</returns>
        public static byte[] ToByteArray(this Bitmap Bitmap, Bitmap.CompressFormat format)
        {
            return Bitmap.ToMemoryStream(format).ToArray();
        }
    }
}
