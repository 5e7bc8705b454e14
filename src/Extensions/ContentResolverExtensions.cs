/*
 * Reads images from a content URI through a ContentResolver: as a plain Bitmap, as EXIF metadata,
 * or as a Bitmap turned upright using its EXIF orientation. The upright version opens the URI
 * twice, first to read the orientation and then to decode the pixels.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Provider;
using Android.Views;
using Universal.Common.Forms;
using Uri = Android.Net.Uri;

namespace Universal.Android.Extensions
{
    public static class ContentResolverExtensions
    {
        public static Bitmap GetBitmap(this ContentResolver ContentResolver, Uri imageUri)
        {
            return MediaStore.Images.Media.GetBitmap(ContentResolver, imageUri);
        }

        public static ExifInterface GetExifInterface(this ContentResolver ContentResolver, Uri imageUri)
        {
            // The stream is disposed when the using block ends, after the ExifInterface has been
            // built from it.
            using (var takenPictureStream = ContentResolver.OpenInputStream(imageUri))
            {
                return new ExifInterface(takenPictureStream);
            }
        }

        public static Bitmap GetUprightBitmap(this ContentResolver ContentResolver, Uri imageUri)
        {
            using (var takenPictureStream = ContentResolver.OpenInputStream(imageUri))
            {
                var rotation = new ExifInterface(takenPictureStream).GetRotation();

                // Decoding reads from a newly opened stream that starts at the beginning of the
                // content, not from the stream ExifInterface read.
                using (var unrotatedBitmapStream = ContentResolver.OpenInputStream(imageUri))
                {
                    Bitmap unrotatedBitmap = BitmapFactory.DecodeStream(unrotatedBitmapStream);

                    // GetRotation returns only 0, 90, 180 or 270; when it is 0 the decoded bitmap
                    // is returned as is.
                    if (rotation > 0)
                    {
                        Matrix matrix = new Matrix();
                        matrix.PostRotate(rotation);
                        // Rotating by 90 or 270 swaps the dimensions, so a 4000x3000 image comes
                        // back 3000x4000. The true argument turns on filtering while transforming.
                        var uprightImage = Bitmap.CreateBitmap(unrotatedBitmap, 0, 0, unrotatedBitmap.Width, unrotatedBitmap.Height, matrix, true);

                        return uprightImage;
                    }
                    else
                    {
                        return unrotatedBitmap;
                    }
                }
            }
        }
    }
}
