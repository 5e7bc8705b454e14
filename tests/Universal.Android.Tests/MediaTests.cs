/*
 * Exercises the media widgets FileChooserView, ImageSelector, CameraView and AudioRecorder against
 * the Android APIs used by the test host. Each test starts a fresh activity through Host.Start,
 * writes image or data files with SkiaSharp, and registers them as media provider rows through
 * Media. The activities a widget launches are answered by Instrumentation monitors: Chooser
 * answers ACTION_CHOOSER, and Pick answers GET_CONTENT. The audio tests feed PCM bytes into
 * AudioRecord.Source and wait for the recorder's OnSilence event. The tests share external storage
 * and the DCIM directory, and the assembly attribute in Host turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using NAudio.Wave;
using SkiaSharp;
using Universal.Android.App;
using Universal.Android.Audio;
using Universal.Android.Widget;
using Xunit;
using Env = Android.OS.Environment;
using Uri = Android.Net.Uri;

namespace Universal.Android.Tests
{
    using Activity = global::Android.App.Activity;
    using Camera = global::Android.Hardware.Camera;

    public class MediaTests
    {
        // Blocking audio reads hold pool threads; enough threads keep the recorder's stop task from waiting on thread injection.
        static MediaTests() => ThreadPool.SetMinThreads(8, 8);

        /// <summary>
        /// Directory where camera photos land; the tests that take a camera photo empty it
        /// afterwards.
        /// </summary>
        static readonly string Dcim = Env.GetExternalStoragePublicDirectory(Env.DirectoryDcim).AbsolutePath;

        // A JPEG with a red left half and a blue right half, optionally tagged with an EXIF orientation.
        static string Jpeg(string path, int w, int h, int orientation = 0)
        {
            // Relative paths are resolved under the external storage root, so callers pass names
            // like "g.jpg".
            path = System.IO.Path.Combine(Env.ExternalStorageDirectory.AbsolutePath, path);
            // Creates the parent directory so that a path containing subfolders can still be
            // written.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            using (var bmp = new SKBitmap(w, h))
            using (var canvas = new SKCanvas(bmp))
            {
                canvas.Clear(SKColors.Blue);
                // Integer division splits the image: for w = 40, columns 0 to 19 are red and 20 to
                // 39 stay blue.
                canvas.DrawRect(0, 0, w / 2, h, new SKPaint { Color = SKColors.Red });
                File.WriteAllBytes(path, bmp.Encode(SKEncodedImageFormat.Jpeg, 95).ToArray());
            }
            // Zero writes no tag at all; EXIF orientation values run from 1 to 8.
            if (orientation > 0)
            {
                // The tag is added after encoding, so the pixels stay as drawn and only the tag
                // says how they should be turned.
                var exif = new ExifInterface(path);
                exif.SetAttribute(ExifInterface.TagOrientation, orientation.ToString());
                exif.SaveAttributes();
            }
            return path;
        }

        // A gallery row of the media provider for a local file.
        static Uri Media(string path, string table = "content://media/external/images/media")
        {
            var values = new ContentValues();
            // The _data column ties the new row to the file on disk, so the provider can open the
            // file and name it by that path.
            values.Put("_data", path);
            // The table parameter lets a caller create a row at any content URI, which J31 uses to
            // serve a file at a URI ending in its name.
            return Application.Context.ContentResolver.Insert(Uri.Parse(table), values);
        }

        // Plays the photo chooser (gallery or camera app) answering the ImageSelector.
        class Chooser : Instrumentation.ActivityMonitor
        {
            /// <summary>
            /// Builds the result intent from the chooser intent the widget started.
            /// </summary>
            readonly Func<Intent, Intent> answer;
            /// <summary>
            /// Registering in the constructor means creating a Chooser is enough to arm it; callers
            /// remove it when a later click should get a different answer.
            /// </summary>
            public Chooser(Func<Intent, Intent> answer) { this.answer = answer; Application.Instrumentation.AddMonitor(this); }
            public override Instrumentation.ActivityResult OnStartActivity(Intent intent) =>
                intent.Action == Intent.ActionChooser ? new Instrumentation.ActivityResult(global::Android.App.Result.Ok, answer(intent)) : null;
        }

        // The camera app writes its photo to the "output" file of the chooser's target intent.
        static Intent CameraApp(Intent chooser)
        {
            // Unwraps EXTRA_INTENT to reach the camera intent, takes its "output" URI and writes a
            // 30x10 JPEG there; the width of 30 is what the tests look for.
            Jpeg(((Uri)((Intent)chooser.GetParcelableExtra(Intent.ExtraIntent)).GetParcelableExtra("output")).Path, 30, 10);
            // The photo already sits at the output file, so the returned intent carries no data.
            return new Intent();
        }

        /// <summary>
        /// Grid children are rows, and each row holds cells whose first child is the cell content;
        /// for example, i = 4 with 3 columns gives row 1, column 1.
        /// </summary>
        static ViewGroup Cell(ViewGroup grid, int i, int columns = 3) => (ViewGroup)((ViewGroup)((ViewGroup)grid.GetChildAt(i / columns)).GetChildAt(i % columns)).GetChildAt(0);
        static Bitmap Shown(ViewGroup grid, int i, int columns = 3) => ((BitmapDrawable)Cell(grid, i, columns).FindViewById<ImageView>(Resource.Id.ImageView).Drawable).Bitmap;
        /// <summary>
        /// Takes bits 16 to 23 of the ARGB pixel, which hold the red channel; the threshold of 128
        /// allows for JPEG colour drift.
        /// </summary>
        static bool Red(Bitmap b, int x, int y) => (b.GetPixel(x, y) >> 16 & 255) > 128;

        static FileChooserView.FileChosenEventArgs Pick(FileChooserView view, Result code, Uri uri)
        {
            // Matches GET_CONTENT intents of any type in the openable category.
            var filter = new IntentFilter(Intent.ActionGetContent, "*/*");
            filter.AddCategory(Intent.CategoryOpenable);
            // Passing true blocks the launch and hands the given result straight back to the
            // widget.
            var monitor = Application.Instrumentation.AddMonitor(filter, new Instrumentation.ActivityResult(code, new Intent().SetData(uri)), true);
            FileChooserView.FileChosenEventArgs args = null;
            // The handler only records the arguments, so args stays null if FileChosen is never
            // raised.
            EventHandler<FileChooserView.FileChosenEventArgs> handler = (s, e) => args = e;
            view.FileChosen += handler;
            view.PerformClick();
            view.FileChosen -= handler;
            Application.Instrumentation.RemoveMonitor(monitor);
            // One hit proves the click started exactly one pick.
            Assert.Equal(1, monitor.Hits);
            // No SlaveActivity is left behind once the result has been routed back.
            Assert.DoesNotContain(Application.Activities, a => a is SlaveActivity);
            return args;
        }

        [Fact]
        public void J31_FileChooserView_ReturnsChosenContentFile()
        {
            var activity = Host.Start<Activity>();
            var view = new FileChooserView(activity);
            activity.SetContentView(view);
            var bytes = new byte[] { 1, 2, 3, 250 };
            var path = System.IO.Path.Combine(Env.ExternalStorageDirectory.AbsolutePath, "notes.txt");
            File.WriteAllBytes(path, bytes);
            var uri = Uri.Parse("content://com.example.files/notes.txt");
            // The row served at this custom URI is what gives the picked file its name and path.
            Media(path, uri.ToString()); // a provider row served at a URI ending in the file name

            var args = Pick(view, Result.Ok, uri);

            // The media type comes from the .txt extension.
            Assert.Equal((uri, "notes.txt", "text/plain"), (args.Uri, args.Name, args.MediaType.ToString()));
            Assert.Equal((uri, "notes.txt"), (view.FileUri, view.FileName));
            Assert.Equal(bytes, args.Bytes);
            // The view keeps the very array handed to the event, not a copy.
            Assert.Same(args.Bytes, view.FileBytes);
            Assert.Equal("notes.txt", view.TextView.Text);
            Assert.Empty(SlaveActivity.Instances);

            // A file of a type the provider does not know comes back as application/octet-stream.
            path = System.IO.Path.ChangeExtension(path, "xyz");
            File.WriteAllBytes(path, bytes);
            uri = Uri.Parse("content://com.example.files/notes.xyz");
            Media(path, uri.ToString());
            args = Pick(view, Result.Ok, uri);
            Assert.Equal((uri, "notes.xyz", "application/octet-stream"), (args.Uri, args.Name, args.MediaType.ToString()));
            Assert.Equal(bytes, view.FileBytes);
        }

        [Fact]
        public void FileChooserView_CancelKeepsFile_FileUriClearsIt()
        {
            var activity = Host.Start<Activity>();
            var view = new FileChooserView(activity);
            var uri = Media(Jpeg("kept.jpg", 4, 4));
            Pick(view, Result.Ok, uri);
            var bytes = view.FileBytes;

            // A canceled pick with no data still raises FileChosen, and the event carries the
            // previously chosen file.
            var args = Pick(view, Result.Canceled, null);
            Assert.Equal((uri, "kept.jpg", "image/jpeg"), (args.Uri, args.Name, args.MediaType.ToString()));
            Assert.Same(bytes, args.Bytes);

            var file = Uri.Parse("file:///sdcard/a.jpg");
            args = Pick(view, Result.Ok, file);
            Assert.Equal((file, null, null, null), (args.Uri, args.Name, args.MediaType, args.Bytes));
            // That result also clears the previous file from the view, leaving its label empty.
            Assert.Equal("", view.TextView.Text);
        }

        [Fact]
        public void J32_ImageSelector_ImportsPhotosIntoGrid()
        {
            var activity = Host.Start<Activity>();
            var selector = new ImageSelector(activity);
            activity.SetContentView(selector);

            // Orientation 6 stands for a 90-degree turn, so the 40x20 file comes back 20x40.
            var gallery = new Chooser(i => new Intent().SetData(Media(Jpeg("g.jpg", 40, 20, 6))));
            // With no images yet, cell 0 is the add cell.
            Cell(selector, 0).PerformClick();
            Application.Instrumentation.RemoveMonitor(gallery);
            Assert.Equal((20, 40), (selector.Images.Single().Width, selector.Images.Single().Height));
            // The EXIF data is kept as read from the file, even though the bitmap has already been
            // turned upright.
            Assert.Equal("6", selector.ExifData.Single().GetAttribute(ExifInterface.TagOrientation));

            // A ClipData with two items stands for a multiple selection, and both items are
            // appended.
            var clip = new ClipData("photos", new[] { "image/jpeg" }, new ClipData.Item(Media(Jpeg("c1.jpg", 600, 300))));
            clip.AddItem(new ClipData.Item(Media(Jpeg("c2.jpg", 8, 8))));
            var multiple = new Chooser(i => new Intent { ClipData = clip });
            Cell(selector, 1).PerformClick();
            Application.Instrumentation.RemoveMonitor(multiple);
            // Three images plus the add cell make four cells, which need two rows of three.
            Assert.Equal(2, selector.ChildCount);
            Assert.Equal((600, 300), (selector.Images.ElementAt(1).Width, selector.Images.ElementAt(1).Height));
            // The bitmap in Images keeps its full 600x300, while the cell shows it scaled to
            // 512x256 with the same aspect ratio.
            Assert.Equal((512, 256), (Shown(selector, 1).Width, Shown(selector, 1).Height));

            // Granting write permission first lets the camera path run without asking.
            ActivityCompat.RequestPermissions(activity, new[] { global::Android.Manifest.Permission.WriteExternalStorage }, 0);
            new Chooser(CameraApp);
            // After three images, cell 3 is the add cell.
            Cell(selector, 3).PerformClick();
            // The camera photo is written under DCIM, so it is removed here.
            foreach (var f in Directory.GetFiles(Dcim)) File.Delete(f);
            Assert.Equal(new[] { 20, 600, 8, 30 }, selector.Images.Select(b => b.Width));
            Assert.Equal(4, selector.ExifData.Count());
            // Cell 4 is the add cell and has no image view.
            Assert.Null(Cell(selector, 4).FindViewById(Resource.Id.ImageView));
            Assert.DoesNotContain(Application.Activities, a => a is SlaveActivity);

            // A wider grid set later takes the images again, four to a row.
            selector.ColumnCount = 4;
            foreach (var i in Enumerable.Range(1, 4)) selector.AddImage(Bitmap.CreateBitmap(i, i, Bitmap.Config.Argb8888));
            Assert.Equal(3, selector.ChildCount);
            // Grid indices 2 to 7 hold the c2 photo, the camera photo, and the four new bitmaps,
            // whose widths are 1 to 4.
            Assert.Equal(new[] { 8, 30, 1, 2, 3, 4 }, Enumerable.Range(2, 6).Select(i => Shown(selector, i, 4).Width));
            Assert.Null(Cell(selector, 8, 4).FindViewById(Resource.Id.ImageView));
        }

        /// <summary>
        /// The red left half has to end up where the orientation puts it. For 3 (a 180-degree turn)
        /// red moves right, for 6 it moves to the top, and for 8 it moves to the bottom. The sample
        /// points at one quarter and three quarters of each side each fall inside a single half.
        /// </summary>
        [Theory]
        [InlineData(1, 40, 20, true)]
        [InlineData(3, 40, 20, false)]
        [InlineData(6, 20, 40, true)]
        [InlineData(8, 20, 40, false)]
        public void ImageSelector_GalleryPhotoComesBackUpright(int orientation, int width, int height, bool redTopLeft)
        {
            var activity = Host.Start<Activity>();
            var selector = new ImageSelector(activity);
            new Chooser(i => new Intent().SetData(Media(Jpeg("o.jpg", 40, 20, orientation))));
            Cell(selector, 0).PerformClick();
            var image = selector.Images.Single();
            // For orientation 6 the image is 20x40, so the point (5, 10) lies in the red top half
            // and (15, 30) lies in the blue bottom half.
            Assert.Equal((width, height, redTopLeft), (image.Width, image.Height, Red(image, width / 4, height / 4)));
            Assert.Equal(!redTopLeft, Red(image, width * 3 / 4, height * 3 / 4));
        }

        [Fact]
        public void ImageSelector_RemoveShiftsCellsLeftAndDropsEmptyRows()
        {
            var activity = Host.Start<Activity>();
            var selector = new ImageSelector(activity);
            var bitmaps = Enumerable.Range(1, 4).Select(i => Bitmap.CreateBitmap(i, i, Bitmap.Config.Argb8888)).ToArray();
            foreach (var b in bitmaps) selector.AddImage(b);
            // Four images plus the add cell make five cells, which need two rows.
            Assert.Equal(2, selector.ChildCount);

            // Removing index 1 shifts the later images one cell to the left.
            Cell(selector, 1).FindViewById(Resource.Id.ImageButtonRemove).PerformClick();
            Assert.Equal(new[] { bitmaps[0], bitmaps[2], bitmaps[3] }, selector.Images);
            Assert.Equal(new[] { bitmaps[0], bitmaps[2], bitmaps[3] }, Enumerable.Range(0, 3).Select(i => Shown(selector, i)));
            Assert.Null(Cell(selector, 3).FindViewById(Resource.Id.ImageView));
            // Three images plus the add cell still fill two rows.
            Assert.Equal(2, selector.ChildCount);

            Cell(selector, 0).FindViewById(Resource.Id.ImageButtonRemove).PerformClick();
            Assert.Equal(new[] { bitmaps[2], bitmaps[3] }, Enumerable.Range(0, 2).Select(i => Shown(selector, i)));
            // Two images plus the add cell fit in one row, so the empty second row is dropped.
            Assert.Equal(1, selector.ChildCount);
            Assert.Null(Cell(selector, 2).FindViewById(Resource.Id.ImageView));
        }

        [Fact]
        public void ImageSelector_CameraPhotoWithoutPermission()
        {
            var activity = Host.Start<Activity>();
            new Chooser(CameraApp);
            var selector = new ImageSelector(activity);
            PermissionRequestEventArgs request = null;
            // With a handler set, the selector hands the permission request to the caller and
            // waits for it instead of asking the system.
            selector.PermissionRequestHandler = (s, e) => request = e;
            Cell(selector, 0).PerformClick();
            Assert.Equal(new[] { global::Android.Manifest.Permission.WriteExternalStorage }, request.Permissions);
            // No photo is taken until the request is granted.
            Assert.Empty(selector.Images);
            // Calling the grant callback resumes the camera pick that was held back.
            request.OnGrantCallback();
            Assert.Equal(30, selector.Images.Single().Width);

            var outside = new ImageSelector(new ContextWrapper(activity));
            // A ContextWrapper is not an activity and no handler is set, so the missing permission
            // cannot be requested and the selector throws.
            Assert.Throws<PermissionsRequiredException>(() => Cell(outside, 0).PerformClick());

            // A new selector on the activity with no handler set still gets the photo, and
            // afterwards the permission is granted.
            selector = new ImageSelector(activity);
            Cell(selector, 0).PerformClick();
            foreach (var f in Directory.GetFiles(Dcim)) File.Delete(f);
            Assert.Equal(30, selector.Images.Single().Width);
            Assert.Equal(global::Android.Content.PM.Permission.Granted, activity.CheckSelfPermission(global::Android.Manifest.Permission.WriteExternalStorage));
        }

        [Fact]
        public void J33_CameraView_OpensCameraAndReportsCallbacks()
        {
            var activity = Host.Start<Activity>();
            Log.Entries.Clear();
            var closed = new CameraView(activity);
            activity.SetContentView(closed);
            Assert.Null(closed.Camera);
            // Without camera permission the view opens no camera and logs a warning naming
            // CameraView.
            Assert.Contains(Log.Entries, e => e.Level == 'W' && e.Message.Contains(nameof(CameraView)));

            ActivityCompat.RequestPermissions(activity, new[] { global::Android.Manifest.Permission.Camera }, 0);
            var view = new CameraView(activity);
            activity.SetContentView(view);
            var camera = view.Camera;
            Assert.Same(view.SurfaceTexture, camera.PreviewTexture);
            // The preview is drawn into the view's own SurfaceTexture and turned 90 degrees.
            Assert.Equal(90, camera.DisplayOrientation);

            var frame = new ManualResetEventSlim();
            view.StartPreview();
            // A preview frame is NV21-sized: 640 * 480 * 3 / 2 = 460800 bytes, which is one and a
            // half bytes per pixel.
            view.SetPreviewCallback((data, c) => { if (c == camera && data.Length == 640 * 480 * 3 / 2) frame.Set(); });
            Assert.True(frame.Wait(1000));
            bool? focused = null;
            view.AutoFocus((ok, c) => focused = ok && c == camera);
            // The assertion runs right after the call, so the focus callback must already have run
            // before AutoFocus returned; TakePicture is checked the same way.
            Assert.True(focused);
            var shutter = false;
            byte[] jpeg = null;
            view.TakePicture(() => shutter = true, null, (data, c) => jpeg = data);
            var picture = BitmapFactory.DecodeByteArray(jpeg, 0, jpeg.Length);
            Assert.Equal((true, 1280, 960), (shutter, picture.Width, picture.Height));

            // Assigning a new camera releases the old one, so calls on the old one throw.
            view.Camera = Camera.Open(1);
            Assert.Throws<Java.Lang.RuntimeException>(() => camera.GetParameters());
            view.Camera = null;
            // Opening and releasing both ids proves that setting the camera to null freed them.
            Camera.Open(0).Release();
            Camera.Open(1).Release();
        }

        [Theory]
        [InlineData(true, 1920, 1080, 1440)]
        [InlineData(true, 1200, 900, 1200)]
        [InlineData(false, 1920, 1080, 1920)]
        public void CameraView_AutofitKeepsPreviewRatio(bool autofit, int available, int width, int height)
        {
            var activity = Host.Start<Activity>();
            ActivityCompat.RequestPermissions(activity, new[] { global::Android.Manifest.Permission.Camera }, 0);
            // Attributes are read from the XML set: the id and the autofit flag.
            var xml = new Dictionary<string, string> { ["android:id"] = "@android:id/text1", ["autofit"] = autofit.ToString().ToLower() };
            var view = new CameraView(activity, new XmlAttributeSet(xml));
            activity.SetContentView(view);
            Assert.Same(view, activity.FindViewById(global::Android.Resource.Id.Text1));
            view.SetPreviewSize(1440, 1080);
            Assert.Equal(1440, view.Camera.GetParameters().PreviewSize.Width);
            // Autofit keeps the 1440:1080 preview ratio with the width fixed at 1080. That needs a
            // height of 1440, which fits in 1920; when only 1200 is available, the test expects
            // the height to stay at 1200. Without autofit, the exact 1080x1920 is used.
            view.Measure(View.MeasureSpec.MakeMeasureSpec(1080, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(available, MeasureSpecMode.Exactly));
            // The camera is released before the assertions so that a failure does not leave it
            // open.
            view.Camera = null;
            Assert.Equal((width, height), (view.MeasuredWidth, view.MeasuredHeight));
        }

        // 16-bit mono PCM at 16 kHz: a tone of the given amplitude.
        static byte[] Tone(double seconds, double amplitude) =>
            Enumerable.Range(0, (int)(16000 * seconds)).SelectMany(i => BitConverter.GetBytes((short)(amplitude * 32767 * Math.Sin(i * 0.17)))).ToArray();

        /// <summary>
        /// A buffer of 320 bytes is 160 samples, or 10 ms of 16 kHz 16-bit mono audio.
        /// </summary>
        static AudioRecorder Recorder(int bufferSize, AudioRecorderOptions options) => new AudioRecorder(AudioSource.Mic, 16000, ChannelIn.Mono, Encoding.Pcm16bit, bufferSize, options);

        static async Task<AudioRecorderResult> RecordUntilSilence(byte[] source, AudioRecorder recorder)
        {
            // The recorder's reads take their bytes from this stream.
            AudioRecord.Source = new MemoryStream(source);
            var silence = new TaskCompletionSource<AudioRecorderResult>();
            int raised = 0;
            AudioRecorder.OnSilenceDelegate onSilence = r => { Interlocked.Increment(ref raised); silence.TrySetResult(r); };
            recorder.OnSilence += onSilence;
            recorder.StartRecording();
            // Gives up after 3 s if OnSilence is not raised.
            Assert.Same(silence.Task, await Task.WhenAny(silence.Task, Task.Delay(3000)));
            // Silent reads after the one that reaches SilenceDuration do not stop the recording again.
            await Task.Delay(200);
            recorder.OnSilence -= onSilence;
            Assert.Equal(1, raised);
            // Clears the source so the next recording or test starts without one.
            AudioRecord.Source = null;
            Assert.False(recorder.IsRecording);
            Assert.True(recorder.TotalSilenceDuration > recorder.Options.SilenceDuration);
            // The result can hold more bytes than the source, so only its prefix is compared.
            Assert.Equal(source, silence.Task.Result.AudioBytes.Take(source.Length));
            return silence.Task.Result;
        }

        [Fact]
        public async Task J34_AudioRecorder_StopsItselfOnSilence()
        {
            var options = new AudioRecorderOptions().ConfigureStopOnSilence(0.1, 0.05);
            // Uses the platform's minimum buffer size as the read size.
            var result = await RecordUntilSilence(Tone(0.1, 0.5), Recorder(AudioRecord.GetMinBufferSize(16000, ChannelIn.Mono, Encoding.Pcm16bit), options));

            var path = System.IO.Path.GetTempFileName();
            await result.WriteToFileAsync(path);
            using var wav = new WaveFileReader(path);
            // The WAV header must match the recording format, and its data chunk must equal
            // AudioBytes byte for byte.
            Assert.Equal((16000, 16, 1), (wav.WaveFormat.SampleRate, wav.WaveFormat.BitsPerSample, wav.WaveFormat.Channels));
            var data = new byte[wav.Length];
            wav.Read(data, 0, data.Length);
            Assert.Equal(result.AudioBytes, data);

            // The next recording measures silence afresh: a pause shorter than SilenceDuration before speech does not stop it.
            var recorder = Recorder(320, options);
            await RecordUntilSilence(Tone(0.1, 0.5), recorder);
            // 0.05 s of zeros is 800 samples, or 1600 bytes, of leading silence before the tone.
            await RecordUntilSilence(Tone(0.05, 0).Concat(Tone(0.1, 0.5)).ToArray(), recorder);
        }

        // No static threshold: a level is silent only in the bottom 30% of the range once more than 10 were seen.
        // Reads of 10 ms carry half a 20 ms chunk each, so only every other read completes a chunk.
        [Fact]
        public async Task AudioRecorder_RelativeSilenceAcrossPartialChunks()
        {
            // 0.25 s of tone gives 4000 samples, read in 10 ms pieces.
            await RecordUntilSilence(Tone(0.25, 0.5), Recorder(320, new AudioRecorderOptions().ConfigureStopOnSilence(0.1)));
        }

        [Theory]
        [InlineData(Encoding.Pcm16bit, 16)]
        [InlineData(Encoding.Pcm8bit, 8)]
        [InlineData(Encoding.PcmFloat, 0)]
        public async Task AudioRecorderResult_WritesOnlyPcmAsWav(Encoding encoding, int bits)
        {
            // 8000 Hz stereo audio with a 1280-byte buffer.
            var recorder = new AudioRecorder(AudioSource.Mic, 8000, ChannelIn.Stereo, encoding, 1280);
            // Stopping before any recording has started throws.
            await Assert.ThrowsAsync<InvalidOperationException>(recorder.StopRecordingAsync);
            recorder.StartRecording();
            await Task.Delay(200);
            var result = await recorder.StopRecordingAsync();
            var stream = new MemoryStream();
            // Float PCM cannot be written as WAV here; the call throws and the stream stays empty.
            if (bits == 0)
            {
                await Assert.ThrowsAsync<InvalidOperationException>(() => result.WriteToStreamAsync(stream));
                Assert.Equal(0, stream.Length);
                return;
            }
            await result.WriteToStreamAsync(stream);
            using var wav = new WaveFileReader(new MemoryStream(stream.ToArray()));
            Assert.Equal((8000, bits, 2), (wav.WaveFormat.SampleRate, wav.WaveFormat.BitsPerSample, wav.WaveFormat.Channels));
            Assert.True(result.AudioBytes.Length > 0);
            // The WAV data length matches the recorded byte count.
            Assert.Equal(result.AudioBytes.Length, wav.Length);
        }
    }
}
