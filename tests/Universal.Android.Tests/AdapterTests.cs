/*
 * Tests list adapters, scroll listeners, animation and animator listener wrappers, and camera
 * callback wrappers against a hosted activity. Each test starts an activity through Host and wires
 * the component to a real view. It then drives the component through the platform call that should
 * trigger it. Finally it compares an ordered log or the rendered text with the expected result.
 * Adapter tests read rendered rows back through Texts, so an assertion on the view tree also
 * confirms that the adapter's data reached the views. The camera test opens the device camera and
 * releases it even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Universal.Android.Animation;
using Universal.Android.Camera;
using Universal.Android.Extensions;
using Universal.Android.RecyclerView;
using Xunit;
using Recycler = Android.Support.V7.Widget.RecyclerView;

namespace Universal.Android.Tests
{
    public class AdapterTests
    {
        /// <summary>
        /// Minimal subclass of the root EnumerableAdapter. Each row is a fresh TextView showing
        /// this[p], so the indexer is what the rendered text is checked against.
        /// </summary>
        class RootAdapter : EnumerableAdapter<string>
        {
            public RootAdapter(IEnumerable<string> items) : base(items) { }
            public override View GetView(int p, View c, ViewGroup g) => new TextView(g.Context) { Text = this[p] };
        }

        /// <summary>
        /// The same minimal subclass built on the Widget variant, so both adapter families render
        /// identically.
        /// </summary>
        class WidgetAdapter : Widget.EnumerableAdapter<string>
        {
            public WidgetAdapter(IEnumerable<string> items) : base(items) { }
            public override View GetView(int p, View c, ViewGroup g) => new TextView(g.Context) { Text = this[p] };
        }

        /// <summary>
        /// Reads back the text of every direct child in order. It casts each child to TextView, so
        /// it only suits containers whose rows are all text views.
        /// </summary>
        static string[] Texts(ViewGroup g) => g.EnumerateChildren().Select(v => ((TextView)v).Text).ToArray();

        /// <summary>
        /// Runs once per adapter variant, so both EnumerableAdapter types are held to the same
        /// contract through the shared BaseAdapter type.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void J42_EnumerableAdapter_ListViewReadsSourceLive(bool widget)
        {
            var activity = Host.Start<Activity>();
            // The adapter is given this list itself. Adding "c" later and notifying is therefore
            // expected to show three rows without building a new adapter.
            var items = new List<string> { "a", "b" };
            BaseAdapter<string> adapter = widget ? new WidgetAdapter(items) : new RootAdapter(items);
            var list = new ListView(activity) { Adapter = adapter };
            activity.SetContentView(list);
            Assert.Equal(new[] { "a", "b" }, Texts(list));

            items.Add("c");
            adapter.NotifyDataSetChanged();
            Assert.Equal(new[] { "a", "b", "c" }, Texts(list));
            Assert.Equal(3, adapter.Count);
            Assert.Equal("c", adapter[2]);
            Assert.Equal("b", adapter.GetItem(1).ToString());
            // The expected id for position 2 is 2, so the item id is expected to equal the
            // position.
            Assert.Equal(2, adapter.GetItemId(2));
        }

        [Fact]
        public void J42_RecyclerAdapters_CreateAndBindTypedHolders()
        {
            var activity = Host.Start<Activity>();
            var items = new List<string> { "a", "b" };
            var viewTypes = new List<int>();
            // The bind delegate gets the holder, the whole item sequence and a position. The
            // create delegate records each requested view type, so the test can confirm which
            // types were asked for.
            var adapter = new Adapter<ViewHolder<TextView>, string>(items,
                (h, all, p) => h.ItemView.Text = all.ElementAt(p),
                (parent, type) => { viewTypes.Add(type); return new ViewHolder<TextView>(new TextView(parent.Context)); });
            // The proxy appends "!", so its rows can be told apart from the plain adapter's rows
            // in the shared layout.
            var proxy = new AdapterProxy<ViewHolderProxy<TextView>, string>(items,
                (h, all, p) => h.ItemView.Text = all.ElementAt(p) + "!",
                (parent, type) => new ViewHolderProxy<TextView>(new TextView(parent.Context)));
            var first = new Recycler(activity);
            var second = new Recycler(activity);
            var root = new LinearLayout(activity);
            root.AddView(first);
            root.AddView(second);
            activity.SetContentView(root);
            first.SetAdapter(adapter);
            second.SetAdapter(proxy);
            Assert.Equal(new[] { "a", "b" }, Texts(first));
            Assert.Equal(new[] { "a!", "b!" }, Texts(second));
            // Two holders were created, one per row, and both with the default view type 0.
            Assert.Equal(new[] { 0, 0 }, viewTypes);

            // Inserting at the front shifts every position, so each row must be rebound from the
            // live list after notification.
            items.Insert(0, "z");
            adapter.NotifyDataSetChanged();
            proxy.NotifyDataSetChanged();
            Assert.Equal(new[] { "z", "a", "b" }, Texts(first));
            Assert.Equal(new[] { "z!", "a!", "b!" }, Texts(second));
        }

        [Fact]
        public void J42_ScrollListeners_RaiseScrolledAndStateChanged()
        {
            var activity = Host.Start<Activity>();
            var recycler = new Recycler(activity);
            // Twenty rows of 200 pixels each make the content much taller than the 300 pixel
            // scroll, so the whole distance can be travelled. The bind delegate does nothing
            // because only scroll events matter here.
            recycler.SetAdapter(new AdapterProxy<ViewHolderProxy<View>, int>(Enumerable.Range(0, 20), (h, all, p) => { },
                (parent, type) => new ViewHolderProxy<View>(new View(parent.Context) { LayoutParameters = new Recycler.LayoutParams(-1, 200) })));
            activity.SetContentView(recycler);
            var log = new List<string>();
            var listener = new OnScrollListener();
            listener.Scrolled += (r, dx, dy) => log.Add($"scrolled {dx},{dy}");
            listener.ScrollStateChanged += (r, s) => log.Add($"state {s}");
            var proxy = new OnScrollListenerProxy();
            proxy.Scrolled += (r, dx, dy) => log.Add($"proxy {dx},{dy}");
            proxy.ScrollStateChanged += (r, s) => log.Add($"proxy state {s}");
            // The listeners are registered in this order, and the expected log interleaves them
            // the same way for each callback.
            recycler.AddOnScrollListener(listener);
            recycler.AddOnScrollListener(proxy);

            recycler.SmoothScrollBy(0, 300);
            // State 2 is the settling state that a smooth scroll enters and 0 is idle. The test
            // expects the whole 300 pixels to arrive as one scrolled call between those two state
            // changes.
            Assert.Equal(new[] { "state 2", "proxy state 2", "scrolled 0,300", "proxy 0,300", "state 0", "proxy state 0" }, log);
        }

        [Fact]
        public void J42_AnimationProxy_RaisesStepsThroughStartAnimation()
        {
            var activity = Host.Start<Activity>();
            var view = new View(activity);
            activity.SetContentView(view);
            // A duration of 100 is the base that the later restrict and scale steps work from.
            var animation = new Animation.AnimationProxy { Duration = 100 };
            var log = new List<string>();
            animation.OnInitialize += (w, h, pw, ph) => log.Add($"init {w}x{h} {pw}x{ph}");
            animation.OnEnsureInterpolator += () => log.Add("ensure");
            animation.OnApplyTransformation += (t, tr) => log.Add("apply " + t);
            animation.OnCancel += () => log.Add("cancel");
            animation.OnReset += () => log.Add("reset");
            animation.OnStart += () => log.Add("start");
            animation.OnStartNow += () => log.Add("now");
            // These two handlers log Duration at the moment the event fires. The expected log
            // therefore shows the event is raised after the new duration is applied: restricting
            // 100 to 40 logs 40, then scaling 40 by .5 logs 20.
            animation.OnRestrictDuration += d => log.Add("restrict " + animation.Duration);
            animation.OnScaleCurrentDuration += f => log.Add("scale " + animation.Duration);

            // Starting the animation on a view is expected to run it to the end at once. The
            // expected sequence is initialize with the view and parent sizes, then ensure the
            // interpolator and apply at time 0, then again at time 1.
            view.StartAnimation(animation);
            Assert.True(animation.HasEnded);
            animation.Cancel();
            animation.Reset();
            animation.Start();
            animation.StartNow();
            animation.RestrictDuration(40);
            animation.ScaleCurrentDuration(.5f);
            Assert.Equal(new[] { "init 1080x1920 1080x1920", "ensure", "apply 0", "ensure", "apply 1", "cancel", "reset", "start", "now", "restrict 40", "scale 20" }, log);

            // With no handler attached, these query methods are expected to return the base
            // class's true.
            Assert.True(animation.GetTransformation(0, new Transformation(), 1) && animation.WillChangeBounds() && animation.WillChangeTransformationMatrix());
            // Once handlers are attached, their return values replace the base results, so every
            // query now gives false and the duration hint gives 7.
            animation.OnGetTransformation += (time, t) => false;
            animation.OnGetTransformationScaled += (time, t, scale) => false;
            animation.OnWillChangeBounds += () => false;
            animation.OnWillChangeTransformationMatrix += () => false;
            animation.OnComputeDurationHint += () => 7;
            Assert.False(animation.GetTransformation(0, new Transformation()) || animation.GetTransformation(0, new Transformation(), 1)
                || animation.WillChangeBounds() || animation.WillChangeTransformationMatrix());
            Assert.Equal(7, animation.ComputeDurationHint());

            // The AnimationProxy from the root namespace is held to the same pattern with a
            // smaller set of events.
            var older = new Universal.Android.AnimationProxy { Duration = 100 };
            log.Clear();
            older.OnApplyTransformation += (t, tr) => log.Add("apply " + t);
            older.OnWillChangeBounds += () => false;
            view.StartAnimation(older);
            Assert.Equal(new[] { "apply 0", "apply 1" }, log);
            Assert.False(older.WillChangeBounds());
        }

        [Fact]
        public void J42_AnimatorListeners_RaiseThroughViewAnimate()
        {
            var activity = Host.Start<Activity>();
            var view = new View(activity);
            activity.SetContentView(view);
            var log = new List<string>();
            var adapter = new AnimatorListenerAdapter();
            adapter.AnimationStart += a => log.Add("start");
            adapter.AnimationEnd += a => log.Add("end " + a.Duration);
            var proxy = new AnimatorListenerAdapterProxy();
            proxy.AnimationStart += a => log.Add("proxy start");
            proxy.AnimationEnd += a => log.Add("proxy end " + a.Duration);

            // Each view animation is expected to complete before the next line runs. So the start
            // and end of each listener appear back to back, and the final alpha is the second
            // animation's .7.
            view.Animate().SetDuration(50).Alpha(.5f).SetListener(adapter);
            view.Animate().SetDuration(60).Alpha(.7f).SetListener(proxy);
            Assert.Equal(new[] { "start", "end 50", "proxy start", "proxy end 60" }, log);
            Assert.Equal(.7f, view.Alpha);

            // The visibility listener applies its target state when the animation ends. Its
            // AnimationEnd event still reaches subscribers, as the last log entry shows.
            var rootListener = new ViewVisibilityAnimatorListener(view, ViewStates.Invisible);
            rootListener.AnimationEnd += a => log.Add("visibility end");
            view.Animate().Alpha(0).SetListener(rootListener);
            Assert.Equal(ViewStates.Invisible, view.Visibility);
            Assert.Equal("visibility end", log.Last());
            // The Animation namespace variant of the listener is checked the same way, with Gone
            // as the target.
            view.Animate().Alpha(1).SetListener(new Animation.ViewVisibilityAnimatorListener(view, ViewStates.Gone));
            Assert.Equal(ViewStates.Gone, view.Visibility);

            log.Clear();
            adapter.AnimationCancel += a => log.Add("cancel");
            adapter.AnimationRepeat += a => log.Add("repeat");
            adapter.AnimationPause += a => log.Add("pause");
            adapter.AnimationResume += a => log.Add("resume");
            proxy.AnimationCancel += a => log.Add("proxy cancel");
            proxy.AnimationRepeat += a => log.Add("proxy repeat");
            proxy.AnimationPause += a => log.Add("proxy pause");
            proxy.AnimationResume += a => log.Add("proxy resume");
            // Cancel, repeat, pause and resume are not triggered by the animations above, so they
            // are called directly with a null animator to check that each forwards to its event.
            foreach (var listener in new[] { adapter, proxy })
            {
                listener.OnAnimationCancel(null);
                listener.OnAnimationRepeat(null);
                listener.OnAnimationPause(null);
                listener.OnAnimationResume(null);
            }
            Assert.Equal(new[] { "cancel", "repeat", "pause", "resume", "proxy cancel", "proxy repeat", "proxy pause", "proxy resume" }, log);
        }

        [Fact]
        public void J42_CameraCallbacks_RaiseTheirEvents()
        {
            // Opens the default device camera. The finally block releases it so later tests can
            // open it again.
            var camera = global::Android.Hardware.Camera.Open();
            try
            {
                var log = new List<string>();
                var autoFocus = new AutoFocusCallback();
                autoFocus.AutoFocus += (ok, c) => log.Add($"focus {ok} {c == camera}");
                var shutter = new ShutterCallback();
                shutter.Shutter += () => log.Add("shutter");
                var picture = new PictureCallback();
                picture.PictureTaken += (data, c) => log.Add($"picture {data.Length > 0} {c == camera}");
                var preview = new PreviewCallback();
                // Preview frames arrive asynchronously, so the test blocks on this event for up to
                // two seconds before going on.
                var frame = new ManualResetEventSlim();
                preview.PreviewFrame += (data, c) => { if (c == camera) frame.Set(); };

                camera.StartPreview();
                // A one-shot callback fires for the next frame only, which is enough to prove that
                // PreviewFrame is raised with the camera that produced it.
                camera.SetOneShotPreviewCallback(preview);
                Assert.True(frame.Wait(2000));
                camera.AutoFocus(autoFocus);
                camera.TakePicture(shutter, null, picture);
                // The focus and picture callbacks are expected to have run by the time TakePicture
                // returns, in this order, and each receives the same camera object.
                Assert.Equal(new[] { "focus True True", "shutter", "picture True True" }, log);
            }
            finally { camera.Release(); }
        }
    }
}
