/*
 * Drives the touch-based widgets with synthetic motion events sent to the activity's decor view or
 * straight to a view. The tests then check positions, toggled state, drawables, recorded audio,
 * signature strokes, pager offsets and scroll positions. Positions of widgets inside a window are
 * turned into screen points for those gestures, and point lists become a down, moves and an up.
 * The audio tests feed AudioRecord from a MemoryStream through its static Source, and one test
 * shortens ViewConfiguration.LongPressTimeout; both are set back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using AudioRecord = Android.Media.AudioRecord;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Universal.Android.Extensions;
using Universal.Android.Widget;
using Universal.Common.Forms;
using Xunit;
using Manifest = Android.Manifest;

namespace Universal.Android.Tests
{
    public class TouchTests
    {
        /// <summary>
        /// Records the permissions that reach OnRequestPermissionsResult, so a test can see what
        /// the button asked the activity for.
        /// </summary>
        public class PermissionActivity : Activity
        {
            public string[] Requested;
            public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) => Requested = permissions;
        }

        /// <summary>
        /// Coordinates are relative to root; down and event times are zero.
        /// </summary>
        static void Send(View root, MotionEventActions action, float x, float y) =>
            root.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, x, y, MetaKeyStates.None));

        // Plays a gesture on the activity's window in screen coordinates: down at the first point, moves, up at the last.
        static void Gesture(View root, params (float X, float Y)[] points)
        {
            // A single point makes a tap: down and up at the same place with no moves. An empty
            // array throws at points[0].
            Send(root, MotionEventActions.Down, points[0].X, points[0].Y);
            foreach (var p in points.Skip(1)) Send(root, MotionEventActions.Move, p.X, p.Y);
            Send(root, MotionEventActions.Up, points[^1].X, points[^1].Y);
        }

        static (int X, int Y) Screen(View view, int x = 0, int y = 0)
        {
            var l = new int[2];
            // GetLocationOnScreen fills in the x and y of the view's top-left corner; the offsets
            // are added to those.
            view.GetLocationOnScreen(l);
            return (l[0] + x, l[1] + y);
        }

        /// <summary>
        /// Throws InvalidCastException when the drawable is not a ResourceDrawable, which is why
        /// the ColorDrawable case below uses Assert.Same instead.
        /// </summary>
        static int Shown(ImageView view) => ((ResourceDrawable)view.Drawable).ResourceId;

        static Vibrator Vibrator(Context c) => (Vibrator)c.GetSystemService(Context.VibratorService);

        /// <summary>
        /// Polls for up to 3000 ms and fails the test on timeout.
        /// </summary>
        static void Wait(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, 3000));

        [Fact]
        public void J35_ToggleFloatingActionButton_TapsFlipToggleAndDrawable()
        {
            var activity = Host.Start<Activity>();
            // src is shown while untoggled and toggledDrawable while toggled.
            var attrs = new XmlAttributeSet(new Dictionary<string, string> { ["android:src"] = "@drawable/baseline_mic", ["toggledDrawable"] = "@drawable/baseline_stop" });
            var button = new ToggleFloatingActionButton(activity, attrs);
            // The 200 by 200 button sits at the window's top-left, so a gesture at (100, 100) on
            // the decor view falls inside it.
            activity.SetContentView(button, new ViewGroup.LayoutParams(200, 200));
            var changes = new List<bool>();
            button.ToggleChanged += (s, e) => changes.Add(e.Toggled);
            var decor = activity.Window.DecorView;
            Assert.Equal(Resource.Drawable.baseline_mic, Shown(button));

            Gesture(decor, (100, 100));
            Assert.True(button.Toggled);
            Assert.Equal(Resource.Drawable.baseline_stop, Shown(button));
            var other = new ColorDrawable(Color.Red);
            // Replacing the default drawable while toggled leaves the toggled drawable on screen;
            // the new one shows only after the next toggle back.
            button.DrawableDefault = other;
            Assert.Equal(Resource.Drawable.baseline_stop, Shown(button));

            Gesture(decor, (100, 100));
            Assert.False(button.Toggled);
            Assert.Same(other, button.Drawable);
            Assert.Equal(new[] { true, false }, changes);
        }

        [Fact]
        public void J36_AudioRecorderFloatingActionButton_RecordsWavOfCapturedAudio()
        {
            var activity = Host.Start<Activity>();
            // RecordAudio is requested before the button exists, so the click below starts
            // recording directly; the next test covers a click without it.
            ActivityCompat.RequestPermissions(activity, new[] { Manifest.Permission.RecordAudio }, 0);
            // 64000 bytes is two seconds at the 16 kHz, 16-bit mono format asserted below (32000
            // bytes a second). Adding i / 256 changes the pattern from one 256-byte block to the
            // next, so a shift by a whole block would fail the final comparison.
            var pcm = Enumerable.Range(0, 64000).Select(i => (byte)(i * 7 + i / 256)).ToArray();
            var source = new MemoryStream(pcm);
            // Source is static; the finally block sets it back to null so that no other test reads
            // this stream.
            AudioRecord.Source = source;
            try
            {
                var button = new AudioRecorderFloatingActionButton(activity);
                activity.SetContentView(button);
                int started = 0;
                byte[] wav = null;
                button.RecordingStarted += (s, e) => started++;
                button.AudioRecorded += (s, e) => wav = e.AudioBytes;

                button.PerformClick();
                Assert.Equal(1, started);
                Assert.Equal(Resource.Drawable.baseline_stop, Shown(button));
                // 3200 bytes is 100 ms of audio at 32000 bytes a second; waiting until the
                // recorder has pulled that much, plus a short sleep, is why the file is expected
                // to hold at least that much.
                Wait(() => source.Position >= 3200);
                Thread.Sleep(50);
                button.PerformClick();

                Assert.False(button.Toggled);
                Assert.Equal(Resource.Drawable.baseline_mic, Shown(button));
                // The WAV bytes from AudioRecorded are parsed as a file so that the header format
                // and the data can be checked separately.
                using var reader = new NAudio.Wave.WaveFileReader(new MemoryStream(wav));
                Assert.Equal((16000, 16, 1), (reader.WaveFormat.SampleRate, reader.WaveFormat.BitsPerSample, reader.WaveFormat.Channels));
                var data = new byte[reader.Length];
                Assert.True(reader.Read(data, 0, data.Length) >= 3200);
                // The data chunk must equal the start of the captured stream byte for byte, with
                // nothing dropped, reordered or inserted.
                Assert.Equal(pcm.Take(data.Length), data);
            }
            finally { AudioRecord.Source = null; }
        }

        [Fact]
        public void J36_AudioRecorder_WithoutPermission_AsksHandlerActivityOrThrows()
        {
            var activity = Host.Start<PermissionActivity>();
            var button = new AudioRecorderFloatingActionButton(activity);
            activity.SetContentView(button);
            PermissionRequestEventArgs request = null;
            int started = 0;
            button.RecordingStarted += (s, e) => started++;
            // With a handler set, the click passes the permission request to it instead of
            // starting to record.
            button.PermissionRequestHandler = (s, e) => request = e;

            button.PerformClick();
            Assert.Equal(new[] { Manifest.Permission.RecordAudio }, request.Permissions);
            Assert.False(button.Toggled);
            Assert.Equal(Resource.Drawable.baseline_mic, Shown(button));
            Assert.Equal(0, started);
            ActivityCompat.RequestPermissions(activity, request.Permissions, 1);
            // After the permissions are requested, OnGrantCallback starts the recording the first
            // click could not.
            request.OnGrantCallback();
            Assert.True(button.Toggled);
            Assert.Equal(1, started);
            button.PerformClick();

            // With no handler, the button asks the hosting activity, whose
            // OnRequestPermissionsResult records the list; the button is not even shown as content
            // here.
            activity = Host.Start<PermissionActivity>();
            button = new AudioRecorderFloatingActionButton(activity);
            button.PerformClick();
            Assert.Equal(new[] { Manifest.Permission.RecordAudio }, activity.Requested);
            Assert.False(button.Toggled);

            Application.Reset();
            // With no handler and no activity behind the context, the click throws instead of
            // requesting, and the exception carries the required permissions.
            button = new AudioRecorderFloatingActionButton(Application.Context);
            var e = Assert.Throws<PermissionsRequiredException>(() => button.PerformClick());
            Assert.Equal(new[] { Manifest.Permission.RecordAudio }, e.Permissions);
        }

        /// <summary>
        /// A 168-pixel button with 48-pixel margins; the drag tests rely on these numbers for their
        /// clamped positions, e.g. a right limit of 1080 - 48 - 168 = 864 in the 1080-wide window.
        /// </summary>
        static T Place<T>(Activity activity, T button) where T : View
        {
            var frame = new FrameLayout(activity);
            frame.AddView(button, new FrameLayout.LayoutParams(168, 168) { LeftMargin = 48, TopMargin = 48, RightMargin = 48, BottomMargin = 48 });
            activity.SetContentView(frame);
            return button;
        }

        [Fact]
        public void J37_MovableFloatingActionButton_DragMovesWithinParent()
        {
            var activity = Host.Start<Activity>();
            var button = Place(activity, new MovableFloatingActionButton(activity));
            int moved = 0, clicks = 0;
            button.Moved += (s, e) => moved++;
            button.Click += (s, e) => clicks++;
            var decor = activity.Window.DecorView;

            // The button starts at the margin corner (48, 48); dragging from (100, 100) to (400,
            // 700) moves it by (300, 600) to (348, 648).
            Gesture(decor, (100, 100), (400, 700));
            Assert.Equal((348f, 648f), (button.GetX(), button.GetY()));
            // A drag far past the edges stops at the far margins, 864 across and 1704 down; with
            // the 168 size and 48 margin that fits a 1920-tall parent (1704 + 168 + 48).
            Gesture(decor, (400, 700), (2000, 3000));
            Assert.Equal((864f, 1704f), (button.GetX(), button.GetY()));
            // Dragging past the origin clamps to the near margins, (48, 48).
            Gesture(decor, (900, 1750), (-500, -500));
            Assert.Equal((48f, 48f), (button.GetX(), button.GetY()));
            Assert.Equal(3, moved);
            // Each of the three drags raised Moved once and none raised Click.
            Assert.Equal(0, clicks);
            Gesture(decor, (100, 100), (400, 100));
            // A drag does not leave the button pressed.
            Assert.False(button.Pressed);
        }

        /// <summary>
        /// A 5-pixel move still counts as a click yet shifts the button to 48 + 5 = 53. A 40-pixel
        /// move is a drag with no click, ending at x 88. With RequireLongPress, even a 400-pixel
        /// move without a long press neither drags nor stops the click, so x stays at 48.
        /// </summary>
        [Theory]
        [InlineData(false, 5, true, 53)]
        [InlineData(false, 40, false, 88)]
        [InlineData(true, 400, true, 48)]
        public void J37_MovableFloatingActionButton_ShortTouchClicks(bool requireLongPress, int move, bool clicked, float x)
        {
            var activity = Host.Start<Activity>();
            var button = Place(activity, new MovableFloatingActionButton(activity) { RequireLongPress = requireLongPress });
            int clicks = 0;
            button.Click += (s, e) => clicks++;

            Gesture(activity.Window.DecorView, (100, 100), (100 + move, 100 + move));
            Assert.Equal(clicked ? 1 : 0, clicks);
            Assert.Equal(x, button.GetX());
            Assert.False(button.Pressed);
        }

        [Fact]
        public void J37_LongPress_StartsDragAndSuppressesClick()
        {
            // Shortened to 100 ms so that the long press below is recognised quickly.
            var old = ViewConfiguration.LongPressTimeout;
            ViewConfiguration.LongPressTimeout = 100;
            try
            {
                var activity = Host.Start<Activity>();
                var decor = activity.Window.DecorView;
                var vibrator = Vibrator(activity);
                var button = Place(activity, new MovableFloatingActionButton(activity) { RequireLongPress = true, VibrationDuration = 30 });
                int clicks = 0;
                button.Click += (s, e) => clicks++;
                Send(decor, MotionEventActions.Down, 100, 100);
                // The vibrator's first call marks the point where the long press was recognised
                // and dragging becomes possible.
                Wait(() => vibrator.Calls.Count == 1);
                Send(decor, MotionEventActions.Move, 400, 700);
                Send(decor, MotionEventActions.Up, 400, 700);
                Assert.Equal((348f, 648f), (button.GetX(), button.GetY()));
                Assert.Equal(0, clicks);
                // The vibration lasts VibrationDuration, 30 ms.
                Assert.Equal(30, ((VibrationEffect)vibrator.Calls[0]).Timing);

                activity = Host.Start<Activity>();
                decor = activity.Window.DecorView;
                vibrator = Vibrator(activity);
                var recorder = Place(activity, new MovableAudioRecorderFloatingActionButton(activity));
                int requests = 0;
                var positions = new List<(float, float)>();
                recorder.PermissionRequestHandler = (s, e) => requests++;
                recorder.PositionChanged += (s, e) => positions.Add((e.X, e.Y));
                // A 10-pixel move on the recorder counts as a click, which asks for the microphone
                // permission through the handler.
                Gesture(decor, (100, 100), (110, 110));
                Assert.Equal(1, requests);
                // A large move without a long press neither clicks nor drags: requests stays at 1
                // and no position is reported.
                Gesture(decor, (100, 100), (600, 600));
                Assert.Equal(1, requests);
                Send(decor, MotionEventActions.Down, 100, 100);
                Wait(() => vibrator.Calls.Count == 1);
                // After the long press, the drag to (2000, 20) moves the button by (1900, -80)
                // from (48, 48); x clamps to 864 and y to the top margin 48. The move is reported
                // once through PositionChanged and requests no permission.
                Send(decor, MotionEventActions.Move, 2000, 20);
                Send(decor, MotionEventActions.Up, 2000, 20);
                Assert.Equal(new[] { (864f, 48f) }, positions);
                Assert.Equal((864f, 48f), (recorder.GetX(), recorder.GetY()));
                Assert.Equal(1, requests);
                // The button now spans x 864 to 1032, so (900, 100) is on it. A cancelled press
                // followed by a wait longer than the 100 ms timeout leaves no pending long press,
                // so the next tap is again a click and asks for permission.
                Send(decor, MotionEventActions.Down, 900, 100);
                Send(decor, MotionEventActions.Cancel, 900, 100);
                Thread.Sleep(300);
                Gesture(decor, (900, 100), (900, 100));
                Assert.Equal(2, requests);
            }
            finally { ViewConfiguration.LongPressTimeout = old; }
        }

        [Fact]
        public void J38_SignaturePad_ShownOnActivity_StrokesClearAcceptCancel()
        {
            var activity = Host.Start<Activity>();
            var pad = activity.ShowSignaturePad();
            var surface = pad.FindViewById<SurfaceView>(Resource.Id.SurfaceView);
            var accept = pad.FindViewById<Button>(Resource.Id.ButtonAccept);
            var clear = pad.FindViewById<Button>(Resource.Id.ButtonClear);
            // The surface's screen offset: stroke points are sent at this offset plus local
            // coordinates and come back in surface coordinates.
            var (sx, sy) = Screen(surface);
            VectorSignature accepted = null;
            pad.SignatureAccepted += (s, e) => accepted = e.Signature;
            Assert.True(pad.IsAttachedToWindow);
            Assert.False(accept.Enabled || clear.Enabled);

            Gesture(pad, (sx + 10, sy + 20), (sx + 30, sy + 40));
            // A single-point gesture still adds its own one-point segment.
            Gesture(pad, (sx + 50, sy + 60));
            Assert.Equal(new[] { new[] { (10.0, 20.0), (30.0, 40.0) }, new[] { (50.0, 60.0) } }, pad.Signature.Segments.Select(x => x.ToArray()));
            Assert.True(accept.Enabled && clear.Enabled);
            // (20, 30) lies on the stroke from (10, 20) to (30, 40), so the drawn line must leave
            // a non-zero pixel there.
            Assert.NotEqual(0, Pixel(surface, 20, 30));

            clear.PerformClick();
            Assert.Empty(pad.Signature.Segments);
            Assert.False(accept.Enabled || clear.Enabled);
            // After Clear the pixel reads 0 again, fully transparent.
            Assert.Equal(0, Pixel(surface, 20, 30));

            Gesture(pad, (sx + 10, sy + 20), (sx + 30, sy + 40));
            var (ax, ay) = Screen(accept, 5, 5);
            // Tapping Accept through the pad's touch handling, not PerformClick, raises
            // SignatureAccepted with the pad's own Signature object, sized to the surface, and
            // detaches the pad.
            Gesture(pad, (ax, ay));
            Assert.Same(pad.Signature, accepted);
            Assert.Equal((surface.Width, surface.Height), (accepted.Width, accepted.Height));
            Assert.False(pad.IsAttachedToWindow);

            // A second pad; cancelling it discards the stroke and detaches it.
            pad = activity.ShowSignaturePad();
            int cancelled = 0;
            pad.SignatureCancelled += (s, e) => cancelled++;
            Gesture(pad, (sx + 10, sy + 20), (sx + 30, sy + 40));
            pad.FindViewById<ImageButton>(Resource.Id.ImageButtonCancel).PerformClick();
            Assert.Equal(1, cancelled);
            Assert.Empty(pad.Signature.Segments);
            Assert.False(pad.IsAttachedToWindow);
        }

        /// <summary>
        /// Draws the surface into an ARGB_8888 bitmap of its own size; a value of 0 means nothing
        /// was painted at that pixel.
        /// </summary>
        static int Pixel(SurfaceView surface, int x, int y)
        {
            var bitmap = Bitmap.CreateBitmap(surface.Width, surface.Height, Bitmap.Config.Argb8888);
            surface.Draw(new Canvas(bitmap));
            return bitmap.GetPixel(x, y);
        }

        [Fact]
        public void J39_SignatureView_StrokeInsideScrollView()
        {
            var activity = Host.Start<Activity>();
            // The android:text attribute becomes the signing prompt.
            var view = new SignatureView(activity, new XmlAttributeSet(new Dictionary<string, string> { ["android:text"] = "Sign here" }));
            var column = new LinearLayout(activity) { Orientation = Orientation.Vertical };
            column.AddView(view, new LinearLayout.LayoutParams(-1, 600));
            column.AddView(new View(activity), new LinearLayout.LayoutParams(-1, 3000));
            var scroll = new ScrollView(activity);
            scroll.AddView(column);
            activity.SetContentView(scroll);
            // Clear stays Gone until something is drawn.
            Assert.Equal(ViewStates.Gone, view.ButtonClear.Visibility);
            Assert.NotEqual(0, view.TextViewSigningPrompt.Height);
            view.Text = "";
            // An empty prompt collapses to a height of 0 instead of leaving a blank line.
            Assert.Equal(0, view.TextViewSigningPrompt.LayoutParameters.Height);

            // A vertical stroke inside the signature view must draw rather than scroll the
            // ScrollView, so ScrollY stays 0 and the three points form one segment.
            Gesture(activity.Window.DecorView, (10, 20), (10, 320), (40, 400));
            Assert.Equal(0, scroll.ScrollY);
            Assert.Equal(new[] { (10.0, 20.0), (10.0, 320.0), (40.0, 400.0) }, view.Signature.Segments.Single());
            // The signature takes the view's size: the full 1080 window width (match_parent) and
            // the 600 from its layout params.
            Assert.Equal((1080, 600), (view.Signature.Width, view.Signature.Height));
            // (10, 200) lies on the vertical part of the stroke, which runs from y 20 to 320 at x
            // 10.
            Assert.NotEqual(0, Pixel(view.SurfaceView, 10, 200));
            Assert.Equal(ViewStates.Visible, view.ButtonClear.Visibility);

            view.ButtonClear.PerformClick();
            Assert.Empty(view.Signature.Segments);
            Assert.Equal(ViewStates.Gone, view.ButtonClear.Visibility);
            // This drag starts at y 700, below the 600-tall signature view and on the filler, so
            // the upward drag scrolls.
            Gesture(activity.Window.DecorView, (10, 700), (10, 400));
            Assert.NotEqual(0, scroll.ScrollY);

            // A view built without attributes still takes strokes.
            var plain = new SignatureView(activity);
            activity.SetContentView(plain);
            Gesture(activity.Window.DecorView, (10, 20), (10, 320));
            Assert.NotEqual(0, Pixel(plain.SurfaceView, 10, 200));
        }

        [Fact]
        public void J40_SwipeViewPager_PagesScrollAndIndicators()
        {
            var activity = Host.Start<Activity>();
            var pager = new SwipeViewPager(activity);
            activity.SetContentView(pager);
            var recycler = pager.FindViewById<PagedRecyclerView>(Resource.Id.PagedRecyclerView);
            var dots = pager.FindViewById<PageIndicatorView>(Resource.Id.PageIndicatorView);
            // A tap on the pager before it has any pages must be handled without an error.
            Send(activity.Window.DecorView, MotionEventActions.Down, 500, 500);
            Send(activity.Window.DecorView, MotionEventActions.Up, 500, 500);
            var pages = Enumerable.Range(0, 3).Select(i => new FrameLayout(activity)).ToArray();
            pager.AddPages(pages[0], pages[1]);
            pager.AddPage(pages[2]);
            // Layout resource ids are inflated into pages, making five in total.
            pager.AddPages(Resource.Layout.loading_overlay, Resource.Layout.image_selector_image_item);
            Assert.Equal(5, dots.Count);
            Assert.Equal(pager.Pages, ShownPages(recycler));
            pager.RemovePage(pages[1]);
            Assert.Equal(4, dots.Count);
            Assert.Equal(pager.Pages, ShownPages(recycler));
            // Removing page 1 leaves the first page current.
            Assert.Same(pages[0], pager.CurrentPage);

            var order = new List<int>();
            // Records the index after each action: next goes to 1, ScrollTo(3) to 3, next on the
            // last page stays 3, previous goes to 2, ScrollTo(pages[0]) to 0, and previous on the
            // first page stays 0.
            void Step(Action a) { a(); order.Add(pager.CurrentPageIndex); }
            Step(pager.ScrollToNextPage);
            Step(() => pager.ScrollTo(3));
            Step(pager.ScrollToNextPage);
            Step(pager.ScrollToPreviousPage);
            Step(() => pager.ScrollTo(pages[0]));
            Step(pager.ScrollToPreviousPage);
            Assert.Equal(new[] { 1, 3, 3, 2, 0, 0 }, order);
            pager.ScrollTo(1);
            // Each page is one window width, so page 1 sits at offset 1080.
            Assert.Equal(1080, recycler.ComputeHorizontalScrollOffset());
            // The current dot is drawn at 24 and the others at 18.
            Assert.Equal(new[] { 18, 24, 18, 18 }, DotSizes(dots));
            // The pager owns the recycler's adapter, and it cannot be replaced.
            Assert.Throws<NotSupportedException>(() => recycler.SetAdapter(new PagedRecyclerView.Adapter(activity)));
            pager.AddPage(pages[1]);
            // A removed page that is added again goes to the end.
            Assert.Equal(new View[] { pages[0], pages[2], pager.Pages.ElementAt(2), pager.Pages.ElementAt(3), pages[1] }, ShownPages(recycler));

            var loose = new SwipeViewPager(activity);
            var inner = new View(activity) { Id = 4242 };
            pages[1].AddView(inner);
            loose.AddPage(pages[1]);
            // FindViewById on the pager searches inside its pages.
            Assert.Same(inner, loose.FindViewById(4242));
            Assert.Same(inner, loose.FindViewById<View>(4242));
        }

        /// <summary>
        /// Each recycler child wraps one page as its first child, so this yields the pages in
        /// display order.
        /// </summary>
        static View[] ShownPages(ViewGroup recycler) =>
            Enumerable.Range(0, recycler.ChildCount).Select(i => ((ViewGroup)recycler.GetChildAt(i)).GetChildAt(0)).ToArray();

        /// <summary>
        /// The indicator's first child holds one ImageView per dot; a dot's size is its drawable's
        /// intrinsic width.
        /// </summary>
        static int[] DotSizes(PageIndicatorView dots) =>
            Enumerable.Range(0, dots.Count).Select(i => ((ImageView)((ViewGroup)dots.GetChildAt(0)).GetChildAt(i)).Drawable.IntrinsicWidth).ToArray();

        /// <summary>
        /// The pager starts on page 1 of four, and the finger moves left by drag pixels (right when
        /// negative). Midway, the dots for the current and neighbouring pages sit between 24 and 18
        /// while the others stay at 18. On release, 564 stays on page 1, 624 snaps to page 2 and
        /// -624 back to page 0, each exactly at page * 1080.
        /// </summary>
        [Theory]
        [InlineData(564, new[] { 18, 21, 21, 18 }, 1)]
        [InlineData(624, new[] { 18, 20, 21, 18 }, 2)]
        [InlineData(-624, new[] { 21, 20, 18, 18 }, 0)]
        public void J40_PagedRecyclerView_DragMovesDotsAndSnapsToNearerPage(int drag, int[] dotsMidway, int page)
        {
            var activity = Host.Start<Activity>();
            var pager = new SwipeViewPager(activity);
            activity.SetContentView(pager);
            pager.AddPages(Enumerable.Range(0, 4).Select(i => new FrameLayout(activity)).ToArray());
            pager.ScrollTo(1);
            var dots = pager.FindViewById<PageIndicatorView>(Resource.Id.PageIndicatorView);
            var decor = activity.Window.DecorView;

            Send(decor, MotionEventActions.Down, 700, 500);
            Send(decor, MotionEventActions.Move, 700 - drag, 500);
            Assert.Equal(dotsMidway, DotSizes(dots));
            Send(decor, MotionEventActions.Up, 700 - drag, 500);
            Assert.Equal(page, pager.CurrentPageIndex);
            Assert.Equal(page * 1080, pager.FindViewById<PagedRecyclerView>(Resource.Id.PagedRecyclerView).ComputeHorizontalScrollOffset());
        }

        /// <summary>
        /// The view scrolls exactly when ScrollEnabled is set, whether the drag starts on the
        /// 1000-tall Button (y 900) or below it on the filler (y 1500); the finger moves 600 pixels
        /// up in two steps.
        /// </summary>
        [Theory]
        [InlineData(true, false, true)]
        [InlineData(false, false, false)]
        [InlineData(true, true, true)]
        [InlineData(false, true, false)]
        public void J41_LockableScrollView_ScrollsOnlyWhenEnabled(bool enabled, bool overButton, bool scrolls)
        {
            var activity = Host.Start<Activity>();
            var scroll = new LockableScrollView(activity) { ScrollEnabled = enabled };
            var column = new LinearLayout(activity) { Orientation = Orientation.Vertical };
            column.AddView(new Button(activity), new LinearLayout.LayoutParams(-1, 1000));
            column.AddView(new View(activity), new LinearLayout.LayoutParams(-1, 3000));
            scroll.AddView(column);
            activity.SetContentView(scroll);

            float y = overButton ? 900 : 1500;
            Gesture(activity.Window.DecorView, (100, y), (100, y - 300), (100, y - 600));
            Assert.Equal(scrolls, scroll.ScrollY > 0);
        }

        [Fact]
        public void J41_SquareImageView_HeightFollowsWidth()
        {
            var activity = Host.Start<Activity>();
            var frame = new FrameLayout(activity);
            // Given a 320 by 180 slot, the view takes its height from its width, ending at 320 by
            // 320.
            var image = new SquareImageView(activity);
            frame.AddView(image, new FrameLayout.LayoutParams(320, 180));
            activity.SetContentView(frame);
            Assert.Equal((320, 320), (image.Width, image.Height));
        }
    }
}
