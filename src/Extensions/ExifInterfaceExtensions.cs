/*
 * Copies EXIF attributes from one ExifInterface to another, and converts the EXIF orientation tag
 * into a rotation in degrees. The copy overloads all end in one tag-list routine, which writes
 * every tag the source has into the target and then saves the target. The width-and-height
 * overload copies the same list minus the two dimension tags, then writes the given dimensions and
 * saves a second time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public static class ExifInterfaceExtensions
    {
        public static void CopyTo(this ExifInterface ExifInterface, ExifInterface other)
        {
            // This list includes ImageLength and ImageWidth, so the target takes on the source's
            // dimensions.
            CopyTo(ExifInterface, other, new[] { "FNumber", "ApertureValue", "DateTimeDigitized", "ExposureTime", "Flash", "FocalLength", "GPSAltitude", "GPSAltitudeRef", "GPSDateStamp", "GPSLatitude", "GPSLatitudeRef", "GPSLongitude", "GPSLongitudeRef", "GPSProcessingMethod", "GPSTimeStamp", "ImageLength", "ImageWidth", "ISOSpeedRatings", "Make", "Model", "Orientation", "SubSecTime", "SubSecTimeDigitized", "SubSecTimeOriginal", "WhiteBalance" });
        }

        public static void CopyTo(this ExifInterface ExifInterface, ExifInterface other, int width, int height)
        {
            // Same list without ImageLength and ImageWidth, which are written from the arguments
            // below; this call already saves once.
            CopyTo(ExifInterface, other, new[] { "FNumber", "ApertureValue", "DateTimeDigitized", "ExposureTime", "Flash", "FocalLength", "GPSAltitude", "GPSAltitudeRef", "GPSDateStamp", "GPSLatitude", "GPSLatitudeRef", "GPSLongitude", "GPSLongitudeRef", "GPSProcessingMethod", "GPSTimeStamp", "ISOSpeedRatings", "Make", "Model", "Orientation", "SubSecTime", "SubSecTimeDigitized", "SubSecTimeOriginal", "WhiteBalance" });

            // In EXIF, ImageLength is the height, matching the height argument.
            other.SetAttribute("ImageWidth", width.ToString());
            other.SetAttribute("ImageLength", height.ToString());

            other.SaveAttributes();
        }

        public static void CopyTo(this ExifInterface ExifInterface, ExifInterface other, IEnumerable<string> tags)
        {
            // Count() and ElementAt() run again on every pass, so the tags sequence must yield the
            // same items each time it is enumerated.
            for (int i = 0; i < tags.Count(); i++)
            {
                var tag = tags.ElementAt(i);

                var value = ExifInterface.GetAttribute(tag);

                // Tags the source lacks come back null and are skipped, so the target keeps its
                // own value for them.
                if (value != null)
                    other.SetAttribute(tag, value);
            }

            // SaveAttributes writes the changed attributes to the target's file; SetAttribute
            // alone only changes them in memory.
            other.SaveAttributes();
        }

        public static int GetRotation(this ExifInterface ExifInterface)
        {
            var rotation = 0;

            // A missing orientation tag defaults to Normal, giving a rotation of 0.
            var orientation = (Orientation)ExifInterface.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);

            switch (orientation)
            {
                case Orientation.Rotate90:
                    rotation = 90;
                    break;
                case Orientation.Rotate180:
                    rotation = 180;
                    break;
                case Orientation.Rotate270:
                    rotation = 270;
                    break;
                // Every other orientation value, the mirrored ones included, gives a rotation of
                // 0.
                default:
                    break;
            }

            return rotation;
        }
    }
}
