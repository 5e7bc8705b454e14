namespace Universal.Android.Extensions
{
    using System;
    using System.Linq;

    using global::Android.Graphics;

    using Java.IO;

    /// <summary>
    /// Decoding helpers for Java.IO.File.
    /// </summary>
    public static class FileExtensions
    {
        /// <summary>
        /// Get Bitmap instance from File
        /// </summary>
        /// <param name="File">File to convert to Bitmap</param>
        /// <returns>Bitmap instance</returns>
        public static Bitmap ToBitmap(this File File)
        {
            // InJustDecodeBounds false decodes the full pixels, not only the size. A missing file
            // throws InvalidOperationException.
            var photo = new global::Android.Graphics.BitmapFactory.Options { InJustDecodeBounds = false };

            if (File.Exists())
            {
                return BitmapFactory.DecodeFile(File.Path, photo);
            }
            else
            {
                throw new InvalidOperationException("The image file does not exist.");
            }
        }
    }
}
