/*
 * Tests the extension methods on activities, views, view groups, bitmaps, EXIF data, content
 * resolvers and contexts. Images are built with TwoTone, red on the left and blue on the right, so
 * a rotation or resize can be checked by sampling which colour lands where. Jpeg writes such an
 * image to external storage and stamps EXIF tags onto it. The Red and Blue helpers allow for the
 * colour drift that JPEG compression causes. Tests that change shared state, such as display
 * density or the SDK level, restore it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Support.Constraints;
using Android.Views;
using Android.Widget;
using Universal.Android.Extensions;
using Universal.Common.Forms;
using Xunit;
using Uri = Android.Net.Uri;

namespace Universal.Android.Tests
{
    public class ExtensionTests
    {
        /// <summary>
        /// Root of external storage. Test files are written here, and the path theory expects
        /// document URIs on the primary volume to resolve under it.
        /// </summary>
        static string Dir => global::Android.OS.Environment.ExternalStorageDirectory.Path;

        // Left half red, right half blue.
        static Bitmap TwoTone(int w, int h)
        {
            var bitmap = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            canvas.DrawColor(Color.Red);
            canvas.DrawRect(new Rect(w / 2, 0, w, h), new Paint { Color = Color.Blue });
            return bitmap;
        }

        /// <summary>
        /// Writes a TwoTone JPEG of the given width and height 20, then saves a Make tag and the
        /// given orientation into its EXIF. A null orientation is passed through as is.
        /// </summary>
        static string Jpeg(string name, string orientation, int width = 40)
        {
            var path = System.IO.Path.Combine(Dir, name);
            using (var file = File.Create(path)) TwoTone(width, 20).Compress(Bitmap.CompressFormat.Jpeg, 95, file);
            var exif = new ExifInterface(path);
            exif.SetAttribute("Make", "Acme");
            exif.SetAttribute(ExifInterface.TagOrientation, orientation);
            exif.SaveAttributes();
            return path;
        }

        /// <summary>
        /// Uses thresholds rather than exact matches, since decoded JPEG pixels are only close to
        /// pure red or blue.
        /// </summary>
        static bool Red(int pixel) => new Color(pixel) is var c && c.R > 200 && c.B < 60;
        static bool Blue(int pixel) => new Color(pixel) is var c && c.B > 200 && c.R < 60;

        [Fact]
        public void J43_ActivityExtensions_OverlayFindAndKill()
        {
            var first = Host.Start<Activity>();
            var activity = Host.Launch<Activity>();
            var root = new LinearLayout(activity);
            var button = new Button(activity);
            root.AddView(button);
            activity.SetContentView(root);
            Assert.Same(root, ((ViewGroup)activity.GetContentView()).GetChildAt(0));
            Assert.Same(button, activity.FindViewByType<Button>());
            Assert.Same(root, activity.FindViewByType<LinearLayout>());

            // The window manager lists the views added to it, which is how the overlay is found.
            var windows = (WindowManagerImpl)activity.GetSystemService(Context.WindowService);
            activity.ShowLoadingOverlay();
            Assert.True(activity.IsShowingLoadingOverlay());
            var overlay = windows.Views.Single();
            Assert.True(overlay.IsAttachedToWindow);
            Assert.Equal((.4f, ViewStates.Visible), (overlay.Alpha, overlay.Visibility));
            activity.HideLoadingOverlay();
            Assert.False(activity.IsShowingLoadingOverlay());
            // Hiding fades the overlay to alpha 0, marks it Gone and removes it from the window
            // manager.
            Assert.Equal((0f, ViewStates.Gone), (overlay.Alpha, overlay.Visibility));
            Assert.Empty(windows.Views);
            first.ShowLoadingOverlay();
            // Showing twice on the same activity is expected to keep one overlay, so the two
            // activities account for the two views.
            activity.ShowLoadingOverlay();
            activity.ShowLoadingOverlay();
            Assert.Equal(2, windows.Views.Count);
            first.HideLoadingOverlay();
            activity.HideLoadingOverlay();
            Assert.Empty(windows.Views);

            // FinishAndKill is expected to destroy every activity, not only this one, and to kill
            // the current process.
            activity.FinishAndKill();
            Assert.True(first.IsDestroyed && activity.IsDestroyed);
            Assert.Contains(Process.MyPid(), Process.Killed);
        }

        [Fact]
        public void J44_ViewExtensions_AnimateAndFind()
        {
            var activity = Host.Start<Activity>();
            var root = new LinearLayout(activity) { Orientation = global::Android.Widget.Orientation.Vertical };
            var text = new TextView(activity) { Text = "Hello" };
            root.AddView(text, new LinearLayout.LayoutParams(-1, -2));
            activity.SetContentView(root);
            // Height measured before collapsing, used later to check that expanding restores it.
            int height = text.Height;
            Assert.True(height > 0);

            text.AnimateCollapse();
            Assert.Equal(ViewStates.Gone, text.Visibility);
            text.AnimateExpand();
            Assert.Equal(ViewStates.Visible, text.Visibility);
            // Expanding is expected to reset the layout height to wrap content and remeasure to
            // the parent's full width and the original height.
            Assert.Equal(ViewGroup.LayoutParams.WrapContent, text.LayoutParameters.Height);
            Assert.Equal((root.Width, height), (text.MeasuredWidth, text.MeasuredHeight));

            text.AnimateVisibility(ViewStates.Invisible, 0, 100);
            Assert.Equal((ViewStates.Invisible, 0f), (text.Visibility, text.Alpha));
            text.AnimateVisibility(ViewStates.Visible, 1, 100);
            Assert.Equal((ViewStates.Visible, 1f), (text.Visibility, text.Alpha));

            Assert.Same(activity, text.GetActivity());
            // GetActivity unwraps context wrappers to reach the activity.
            Assert.Same(activity, new View(new ContextWrapper(activity)).GetActivity());
            Assert.Same(text, ((View)root).FindViewByType<TextView>());
            // Searching from a view includes the view itself, and a type that is not present gives
            // null.
            Assert.Same(text, ((View)text).FindViewByType<TextView>());
            Assert.Null(((View)text).FindViewByType<Button>());
        }

        [Fact]
        public void J44_ViewGroupOrder_And_ConstraintLayoutEnsureIds()
        {
            var context = Application.Context;
            var layout = new ConstraintLayout(context);
            var inner = new FrameLayout(context);
            var deep = new Button(context);
            var named = new Button(context) { Id = 5 };
            var plain = new View(context);
            inner.AddView(deep);
            layout.AddView(inner);
            layout.AddView(named);
            layout.AddView(plain);
            // Children are only the direct ones. Descendants are listed depth first, so deep comes
            // right after its parent inner and before named.
            Assert.Equal(new View[] { inner, named, plain }, layout.EnumerateChildren());
            Assert.Equal(new View[] { inner, deep, named, plain }, layout.EnumerateDescendants());
            // Because the search is depth first, the nested button is found before named.
            Assert.Same(deep, layout.FindViewByType<Button>());

            // EnsureIds keeps an existing id such as 5 and assigns ids to the layout and its
            // direct children. The nested button is left without one.
            layout.EnsureIds();
            Assert.Equal(5, named.Id);
            Assert.Equal(View.NoId, deep.Id);
            var ids = new[] { layout.Id, inner.Id, plain.Id, named.Id };
            Assert.DoesNotContain(View.NoId, ids);
            Assert.Equal(4, ids.Distinct().Count());
        }

        [Fact]
        public void J45_BitmapExtensions_ResizeEncodeAndDecodeFile()
        {
            var source = TwoTone(400, 300);
            // Resize returns a new bitmap and leaves the source at 400x300. The top-right pixel of
            // the small copy still falls in the blue half.
            var small = source.Resize(40, 30);
            Assert.Equal((40, 30, 400, 300), (small.Width, small.Height, source.Width, source.Height));
            Assert.NotSame(source, small);
            Assert.Equal(Color.Blue.ToArgb(), small.GetPixel(39, 0));

            // ToByteArray defaults to PNG, shown by the leading signature bytes, and
            // ToMemoryStream is expected to hold the same bytes.
            var png = small.ToByteArray();
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
            Assert.Equal(png, small.ToMemoryStream().ToArray());
            var decoded = BitmapFactory.DecodeByteArray(png, 0, png.Length);
            Assert.Equal((40, 30, Color.Red.ToArgb()), (decoded.Width, decoded.Height, decoded.GetPixel(0, 0)));
            var jpeg = small.ToByteArray(Bitmap.CompressFormat.Jpeg);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
            var corner = new Color(BitmapFactory.DecodeByteArray(jpeg, 0, jpeg.Length).GetPixel(0, 0));
            // JPEG is lossy, so the corner is only checked as nearly red.
            Assert.True(corner.R > 250 && corner.B < 4);

            var path = System.IO.Path.Combine(Dir, "small.png");
            File.WriteAllBytes(path, png);
            Assert.Equal(Color.Blue.ToArgb(), new Java.IO.File(path).ToBitmap().GetPixel(39, 29));
            // A file that cannot be decoded throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new Java.IO.File(path + ".missing").ToBitmap());
        }

        [Fact]
        public void J45_ResizeByPixels_KeepsRatioTruncating()
        {
            // A 10x3 source holds 30 pixels, and asking for 15 gives 7x2. This matches scaling
            // both sides by the square root of 15/30, about 0.707, to 7.07 and 2.12, then
            // truncating.
            var resized = Bitmap.CreateBitmap(10, 3, Bitmap.Config.Argb8888).Resize(15);
            Assert.Equal((7, 2), (resized.Width, resized.Height));
        }

        [Fact]
        public void J45_Signature_DrawsCurveLineAndDot()
        {
            var signature = new VectorSignature(100, 60);
            // Three strokes: a four-point curve, a two-point straight line, and a single point
            // that is still expected to be drawn as a dot.
            signature.AddSegment(new List<(double, double)> { (10, 10), (30, 14), (50, 10), (70, 14) });
            signature.AddSegment(new List<(double, double)> { (10, 40), (90, 40) });
            signature.AddSegment(new List<(double, double)> { (50, 55) });
            var bitmap = signature.ToBitmap();
            Assert.Equal((100, 60), (bitmap.Width, bitmap.Height));
            // The sampled points lie on each stroke, including the curve's inner points and the
            // middle of the line at x 50.
            foreach (var (x, y) in new[] { (10, 10), (30, 14), (69, 14), (50, 40), (50, 55) })
                Assert.Equal((x, y, Color.Black.ToArgb()), (x, y, bitmap.GetPixel(x, y)));
            // Between the strokes the bitmap stays fully transparent.
            Assert.Equal(0, bitmap.GetPixel(50, 25));

            var image = signature.ToImageSignature();
            var decoded = BitmapFactory.DecodeByteArray(image.Bytes, 0, image.Bytes.Length);
            Assert.Equal((100, 60, Color.Black.ToArgb()), (decoded.Width, decoded.Height, decoded.GetPixel(50, 55)));

            var red = TwoTone(100, 60);
            var canvas = new Canvas(red);
            // Clear wipes the two-tone bitmap to transparent before the signature is drawn over it
            // in blue with stroke width 2.
            canvas.Clear();
            Assert.Equal(0, red.GetPixel(80, 40));
            canvas.DrawVectorSignature(signature, Color.Blue, 2);
            Assert.Equal(Color.Blue.ToArgb(), red.GetPixel(80, 40));
        }

        [Fact]
        public void J46_ContentResolver_UprightBitmapFromExif()
        {
            var activity = Host.Start<Activity>();
            var resolver = activity.ContentResolver;
            var rotated = Uri.FromFile(new Java.IO.File(Jpeg("rotated.jpg", "6")));
            var values = new ContentValues();
            values.Put("_data", Jpeg("plain.jpg", null));
            var plain = resolver.Insert(MediaStore.Images.Media.ExternalContentUri, values);

            // GetBitmap decodes without applying orientation, so the 40x20 image comes back
            // unchanged.
            var bitmap = resolver.GetBitmap(rotated);
            Assert.Equal((40, 20), (bitmap.Width, bitmap.Height));
            Assert.Equal("Acme", resolver.GetExifInterface(rotated).GetAttribute("Make"));
            // Orientation 6 turns the 40x20 image into 20x40, with the former left half, red, on
            // top and the blue half at the bottom.
            var upright = resolver.GetUprightBitmap(rotated);
            Assert.Equal((20, 40), (upright.Width, upright.Height));
            Assert.True(Red(upright.GetPixel(10, 5)) && Blue(upright.GetPixel(10, 35)));
            // The plain image has no orientation tag and is read through its MediaStore content
            // URI, so it comes back as stored.
            var same = resolver.GetUprightBitmap(plain);
            Assert.Equal((40, 20), (same.Width, same.Height));
            Assert.True(Red(same.GetPixel(5, 10)) && Blue(same.GetPixel(35, 10)));
        }

        [Theory]
        [InlineData(null, 0)]
        [InlineData("3", 180)]
        [InlineData("6", 90)]
        [InlineData("8", 270)]
        public void J46_GetRotation_FollowsOrientation(string orientation, int degrees)
        {
            // An in-memory EXIF object is enough, since only the orientation tag is read. A
            // missing tag means no rotation.
            var exif = new ExifInterface(new MemoryStream());
            exif.SetAttribute(ExifInterface.TagOrientation, orientation);
            Assert.Equal(degrees, exif.GetRotation());
        }

        [Fact]
        public void J46_ExifCopyTo_CopiesPresentTagsAndSize()
        {
            var source = new ExifInterface(Jpeg("source.jpg", "6"));
            var targetPath = Jpeg("target.jpg", "1", 30);
            var target = new ExifInterface(targetPath);
            target.SetAttribute("Make", "Old");
            target.SetAttribute("Model", "Keep");
            // Only tags present in the source are copied. Make is overwritten, Model survives
            // because the source has none, and orientation and width come from the source.
            source.CopyTo(target);
            Assert.Equal(("Acme", "Keep", "6", "40"), (target.GetAttribute("Make"), target.GetAttribute("Model"), target.GetAttribute("Orientation"), target.GetAttribute("ImageWidth")));
            // Reading the file again still shows the target's tags, so the copy is expected to
            // write them to the target file.
            Assert.Equal("Keep", new ExifInterface(targetPath).GetAttribute("Model"));

            var resized = new ExifInterface(Jpeg("resized.jpg", "1", 30));
            // This overload writes the given size in place of the source's width and length while
            // still copying orientation.
            source.CopyTo(resized, 1024, 768);
            Assert.Equal(("1024", "768", "6"), (resized.GetAttribute("ImageWidth"), resized.GetAttribute("ImageLength"), resized.GetAttribute("Orientation")));
        }

        [Fact]
        public void J47_ContextExtensions_ConvertFindAndNotify()
        {
            var activity = Host.Start<Activity>();
            var metrics = activity.Resources.DisplayMetrics;
            var scaled = metrics.ScaledDensity;
            // With ScaledDensity set to 2.5, the results imply a display density of 3. So 10 dp is
            // 30 px, 10 sp is 25 px, 30 px is 10 dp and 35 px is 14 sp.
            metrics.ScaledDensity = 2.5f;
            try
            {
                Assert.Equal((30f, 25f, 10f, 14f), (activity.ConvertDisplayPixelsToPixels(10), activity.ConvertScaleIndependentPixelsToPixels(10),
                    activity.ConvertPixelsToDisplayPixels(30), activity.ConvertPixelsToScaleIndependentPixels(35)));
            }
            finally { metrics.ScaledDensity = scaled; }

            Assert.Same(activity, new ContextWrapper(new ContextWrapper(activity)).GetActivity());
            // The application context wraps no activity, so it gives null.
            Assert.Null(Application.Context.GetActivity());
            Assert.Contains("android.permission.CAMERA", activity.GetManifestPermissions());
            Assert.Contains("android.permission.VIBRATE", activity.GetManifestPermissions());

            var file = new Java.IO.File(Dir, "scan me.jpg");
            activity.ForceMediaScan(file);
            // ForceMediaScan sends a scan-file broadcast carrying the file's URI.
            var scan = Application.SentBroadcasts.Single();
            Assert.Equal((Intent.ActionMediaScannerScanFile, Uri.FromFile(file)), (scan.Action, scan.Data));
            // The id is expected as 16 lowercase hex characters.
            Assert.Matches("^[0-9a-f]{16}$", activity.GetAndroidId());

            activity.CreateNotificationChannel("news", "News", "Daily", NotificationImportance.High);
            var manager = (NotificationManager)activity.GetSystemService(Context.NotificationService);
            var channel = manager.GetNotificationChannel("news");
            Assert.Equal(("News", "Daily", NotificationImportance.High), (channel.Name, channel.Description, channel.Importance));
            var sdk = Build.VERSION.SdkInt;
            // Notification channels only exist from API 26, so on N the call is expected to create
            // nothing. SdkInt is static and is restored in finally.
            Build.VERSION.SdkInt = BuildVersionCodes.N;
            try { activity.CreateNotificationChannel("old", "Old"); }
            finally { Build.VERSION.SdkInt = sdk; }
            Assert.Null(manager.GetNotificationChannel("old"));

            Assert.Equal("/sdcard/x.jpg", activity.GetFile(Uri.Parse("file:///sdcard/x.jpg")).Path);
            // GetFile only maps file URIs, and a content URI gives null.
            Assert.Null(activity.GetFile(Uri.Parse("content://com.google.android.apps.photos.content/0/https%3A%2F%2Fhost%2Fp.jpg")));
        }

        /// <summary>
        /// Seeds a provider table with one row holding an id and a data path, which the path
        /// lookups below read.
        /// </summary>
        static void Insert(Context context, string table, long id, string data)
        {
            var values = new ContentValues();
            values.Put("_id", id);
            values.Put("_data", data);
            context.ContentResolver.Insert(Uri.Parse(table), values);
        }

        /// <summary>
        /// Covers document URIs on primary and other storage volumes, and download documents with a
        /// numeric and a prefixed id. It also covers media documents by type and plain media URIs.
        /// The remaining cases are photos URIs carrying an encoded web address, escaped file URIs
        /// and an unsupported scheme.
        /// </summary>
        [Theory]
        [InlineData("content://com.android.externalstorage.documents/document/primary%3ADCIM%2Fa.jpg", "{ext}/DCIM/a.jpg")]
        [InlineData("content://com.android.externalstorage.documents/document/1234-ABCD%3ADCIM%2Fa.jpg", null)]
        [InlineData("content://com.android.providers.downloads.documents/document/7", "/sdcard/Download/d.pdf")]
        [InlineData("content://com.android.providers.media.documents/document/image%3A42", "/sdcard/DCIM/i.jpg")]
        [InlineData("content://com.android.providers.downloads.documents/document/msf%3A7", null)]
        [InlineData("content://com.android.providers.media.documents/document/video%3A42", "/sdcard/Movies/v.mp4")]
        [InlineData("content://com.android.providers.media.documents/document/document%3A42", null)]
        [InlineData("content://media/external/images/media/42", "/sdcard/DCIM/i.jpg")]
        [InlineData("content://com.google.android.apps.photos.content/0/https%3A%2F%2Fhost%2Fp.jpg", "https://host/p.jpg")]
        [InlineData("file:///sdcard/x%20y.jpg", "/sdcard/x y.jpg")]
        [InlineData("http://host/p.jpg", null)]
        public void J47_GetPath_ResolvesDocumentContentAndFileUris(string uri, string expected)
        {
            var activity = Host.Start<Activity>();
            Insert(activity, "content://downloads/public_downloads", 7, "/sdcard/Download/d.pdf");
            Insert(activity, "content://media/external/images/media", 42, "/sdcard/DCIM/i.jpg");
            Insert(activity, "content://media/external/video/media", 42, "/sdcard/Movies/v.mp4");
            // The {ext} placeholder is replaced with the external storage root before comparing.
            Assert.Equal(expected?.Replace("{ext}", Dir), activity.GetPath(Uri.Parse(uri)));
        }
    }
}
