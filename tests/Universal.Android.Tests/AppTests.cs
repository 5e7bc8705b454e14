/*
 * Tests the activity and controller layer: page navigation on SinglePageActivity, event forwarding
 * on the activity wrappers, preference activities routed through an AppCompat delegate, broadcast
 * receiver registrars, speech recognition and text-to-speech. Most tests start an activity through
 * Host and attach handlers that append to a log. They then drive the platform call and compare the
 * log. Results from other activities are faked with an Instrumentation monitor that blocks the
 * launch and returns a canned result. Tests that change static state, such as the text-to-speech
 * engine status, restore it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Speech;
using Android.Speech.Tts;
using Android.Views;
using Android.Widget;
using Universal.Android.App;
using Universal.Android.Extensions;
using Universal.Android.SpeechRecognition;
using Xunit;
using Application = Android.App.Application;
using Instrumentation = Android.App.Instrumentation;
using Result = Android.App.Result;

namespace Universal.Android.Tests
{
    public class AppTests
    {
        /// <summary>
        /// Counts how often its view is attached and detached, so tests can see when a controller
        /// is shown again after navigating back.
        /// </summary>
        public class PageController : ViewController
        {
            public int Added, Removed;
            public override View OnCreateView() => new LinearLayout(Context);
            public override void OnViewAdded() => Added++;
            public override void OnViewRemoved() => Removed++;
        }

        public class OtherController : PageController { }

        public class StartPage : PageController { }

        /// <summary>
        /// Starts with a StartPage and records back presses instead of finishing. This lets the
        /// test observe what happens when the stack is popped past its root.
        /// </summary>
        public class PagesActivity : SinglePageActivity
        {
            public bool BackPressed;
            protected override IViewController CreateInitialViewController() => new StartPage();
            public override void OnBackPressed() => BackPressed = true;
        }

        [Fact]
        public void J5_SinglePageActivity_NavigatesControllerStack()
        {
            var activity = Host.Start<PagesActivity>();
            var start = Assert.IsType<StartPage>(activity.ActiveViewController);
            // The initial controller's view is expected to be the first child of the content view.
            Assert.Same(start.View, ((ViewGroup)activity.GetContentView()).GetChildAt(0));

            var second = new PageController();
            activity.SetActiveViewController(second);
            // The generic overload creates the controller itself, and the next checks expect it on
            // the stack with the activity as its context.
            activity.SetActiveViewController<OtherController>();
            Assert.Equal(3, activity.NavigationStack.Count);
            Assert.Same(activity, activity.ActiveViewController.View.Context);

            // Going back to start pops both later controllers. Start is attached a second time,
            // hence Added is 2, and the stack holds only start.
            activity.NavigateBackTo(start);
            Assert.Same(start, activity.ActiveViewController);
            Assert.Equal(2, start.Added);
            Assert.Single(activity.NavigationStack);

            // With no OtherController left on the stack, the test expects a new one to be created
            // and shown.
            activity.NavigateBackToOrDefault<OtherController>();
            Assert.IsType<OtherController>(activity.ActiveViewController);
            activity.NavigateBack();
            Assert.Same(start, activity.ActiveViewController);
            // Going back from the root is expected to fall through to OnBackPressed and leave no
            // active controller.
            activity.NavigateBack();
            Assert.True(activity.BackPressed);
            Assert.Null(activity.ActiveViewController);
        }

        /// <summary>
        /// Has both a parameterless constructor and one taking the activity. ByActivity records
        /// which of the two the activity used.
        /// </summary>
        public class TypedPage : ContextViewController<PagesActivity>
        {
            public readonly bool ByActivity;
            public TypedPage() { }
            public TypedPage(PagesActivity activity) : base(activity) => ByActivity = true;
            public override View OnCreateView() => new LinearLayout(Context);
        }

        /// <summary>
        /// Bound to a different activity type, so it cannot be shown in PagesActivity.
        /// </summary>
        public class WrongContextPage : ContextViewController<ReceiverActivity> { public override View OnCreateView() => null; }

        /// <summary>
        /// Has no parameterless constructor, so the generic SetActiveViewController cannot create
        /// it.
        /// </summary>
        public class NoDefaultPage : PageController { public NoDefaultPage(int x) { } }

        [Fact]
        public void J5_SinglePageActivity_ControllerRules()
        {
            var activity = Host.Start<PagesActivity>();
            var start = activity.ActiveViewController;
            // Navigating back to a controller that is not on the stack, and to the one already
            // active, are both expected to throw.
            Assert.Throws<InvalidOperationException>(() => activity.NavigateBackTo(new PageController()));
            Assert.Throws<InvalidOperationException>(() => activity.NavigateBackTo(start));
            Assert.Throws<InvalidOperationException>(() => activity.SetActiveViewController<NoDefaultPage>());

            activity.SetActiveViewController<TypedPage>();
            var typed = Assert.IsType<TypedPage>(activity.ActiveViewController);
            // When both constructors exist, the one taking the activity is expected to be chosen.
            Assert.True(typed.ByActivity);
            Assert.Same(activity, typed.Context);
            Assert.Throws<InvalidOperationException>(() => activity.SetActiveViewController(new WrongContextPage()));
            // Only start and the typed page are on the stack, so the three failed calls above
            // added nothing.
            Assert.Equal(2, activity.NavigationStack.Count);
        }

        /// <summary>
        /// Starts an activity from a runtime Type, which the theories need because Host.Start takes
        /// its type as a generic argument. It resets the Application before the launch and returns
        /// the activity it then reports as current, cast to T.
        /// </summary>
        static T Run<T>(Type type) where T : global::Android.App.Activity
        {
            Application.Reset();
            Application.Context.StartActivity(new Intent(Application.Context, type));
            return (T)Application.CurrentActivity;
        }

        // Each callback's own event is the first one raised for Func callbacks and Pause/Stop/Destroy, the last one otherwise.
        [Theory]
        [InlineData(typeof(App.Activity), false)]
        [InlineData(typeof(App.Activity), true)]
        [InlineData(typeof(AppCompatActivityProxy), false)]
        public void J1_Activity_RaisesEventForEveryCallback(Type type, bool bound)
        {
            var activity = Run<global::Android.App.Activity>(type);
            var log = new List<string>();
            // Only events declared on the tested type itself are counted, not inherited ones.
            var events = type.GetEvents(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            foreach (var e in events)
            {
                var invoke = e.EventHandlerType.GetMethod("Invoke");
                // Builds a handler for any delegate shape. It logs the event name and returns the
                // default of the delegate's return type, so Func events yield false, null or zero.
                var body = Expression.Block(Expression.Call(Expression.Constant(log), typeof(List<string>).GetMethod("Add"), Expression.Constant(e.Name)), Expression.Default(invoke.ReturnType));
                e.AddEventHandler(activity, Expression.Lambda(e.EventHandlerType, body, invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType))).Compile());
            }
            // In the bound case a fresh activity is wired to the started one through the
            // non-public BindEvents, and the callbacks are then called on the copy. The log then
            // proves that the copy raises the started activity's events.
            if (bound)
            {
                var copy = new App.Activity();
                type.GetMethod("BindEvents", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(copy, new object[] { activity });
                activity = copy;
            }

            var raised = new List<string>();
            // Calls every declared method whose name starts with On, passing default values for
            // value-type parameters and null for the rest.
            foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name.StartsWith("On")))
            {
                // A callback can raise several events through its base calls, so the log is
                // cleared before each call and only one entry is taken as its own.
                log.Clear();
                m.Invoke(activity, m.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
                var own = m.ReturnType != typeof(void) || m.Name is "OnPause" or "OnStop" or "OnDestroy" ? log.First() : log.Last();
                // The event name is expected to be the method name without the On prefix, with
                // Support stripped from both sides before comparing.
                Assert.StartsWith(m.Name.Substring(2).Replace("Support", ""), own.Replace("Support", ""));
                raised.Add(own);
            }
            // Comparing the sorted lists checks a one-to-one match: every declared event is raised
            // as the own event of exactly one On method.
            Assert.Equal(events.Select(e => e.Name).OrderBy(n => n), raised.OrderBy(n => n));
        }

        [Fact]
        public void Activity_FuncEventsReplaceBaseAndNullFallsBack()
        {
            var activity = Host.Start<App.Activity>();
            var options = 0;
            // OnCreatePanelMenu is expected to reach CreateOptionsMenu through its base behaviour,
            // so this handler runs and its true comes back.
            activity.CreateOptionsMenu += m => ++options > 0;
            Assert.True(activity.OnCreatePanelMenu(0, null));
            // Once CreatePanelMenu has a handler, its false is returned and the base path is
            // skipped, which is why options stays at 1.
            activity.CreatePanelMenu += (id, m) => false;
            Assert.False(activity.OnCreatePanelMenu(0, null));
            Assert.Equal(1, options);

            var view = new View(activity);
            // The four-argument CreateView event returns null here. The test expects the call to
            // fall back to the three-argument event, which only produces a view for the name
            // Known.
            activity.CreateViewParent += (p, n, c, a) => null;
            activity.CreateView += (n, c, a) => n == "Known" ? view : null;
            Assert.Same(view, activity.OnCreateView(null, "Known", activity, null));
            Assert.Null(activity.OnCreateView(null, "Other", activity, null));
        }

        /// <summary>
        /// Logs its own lifecycle callbacks into the shared list, so their order relative to the
        /// activity's events is visible.
        /// </summary>
        public class Frag : global::Android.Support.V4.App.Fragment
        {
            public List<string> Log;
            public override void OnResume() => Log.Add("f.Resume");
            public override void OnPause() => Log.Add("f.Pause");
            public override void OnStop() => Log.Add("f.Stop");
            public override void OnDestroy() => Log.Add("f.Destroy");
        }

        [Fact]
        public void J3_AppCompatActivityProxy_EventsAroundBaseLifecycle()
        {
            var activity = Host.Start<AppCompatActivityProxy>();
            var log = new List<string>();
            activity.AttachSupportFragment += f => log.Add("Attach");
            activity.Pause += () => log.Add("Pause");
            activity.Stop += () => log.Add("Stop");
            activity.Restart += () => log.Add("Restart");
            activity.Resume += () => log.Add("Resume");
            activity.ResumeFragments += () => log.Add("ResumeFragments");
            activity.PostResume += () => log.Add("PostResume");
            activity.Destroy += () => log.Add("Destroy");
            // The fragment is added while the activity is running, so its callbacks appear between
            // the activity events that follow.
            activity.SupportFragmentManager.BeginTransaction().Add(new Frag { Log = log }, "f").Commit();

            // Launching and finishing a second activity pauses, stops, restarts and resumes this
            // one. Finishing this one then pauses, stops and destroys it.
            Host.Launch<global::Android.App.Activity>().Finish();
            activity.Finish();
            // Each Pause, Stop and Destroy event is expected just before the fragment's matching
            // callback. On the way back, Restart and Resume come first, then the fragment resumes,
            // then ResumeFragments and PostResume.
            Assert.Equal("Attach f.Resume Pause f.Pause Stop f.Stop Restart Resume f.Resume ResumeFragments PostResume Pause f.Pause Stop f.Stop Destroy f.Destroy", string.Join(" ", log));
        }

        static void PressBack(global::Android.App.Activity activity)
        {
            activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Back));
            activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Back));
        }

        [Fact]
        public void J3_AppCompatActivity_ForwardsResultKeysAndBack()
        {
            var activity = Host.Start<AppCompatActivity>();
            var data = new Intent();
            // The monitor blocks the real launch of any intent with the pick action and hands back
            // Ok with this data as the result.
            Application.Instrumentation.AddMonitor(new IntentFilter("pick"), new Instrumentation.ActivityResult(Result.Ok, data), true);
            (int, Result, Intent) result = default;
            activity.ActivityResult += (c, r, d) => result = (c, r, d);
            activity.StartActivityForResult(new Intent("pick"), 5);
            // The request code 5 passed to StartActivityForResult comes back with the result.
            Assert.Equal((5, Result.Ok, data), result);

            var back = new List<bool>();
            activity.BackPressed += () => back.Add(activity.IsFinishing);
            // A KeyUp handler returning false is expected to replace the base key handling. So the
            // first back press neither raises BackPressed nor finishes the activity.
            Func<Keycode, KeyEvent, bool> up = (k, e) => false;
            activity.KeyUp += up;
            PressBack(activity);
            Assert.Empty(back);
            activity.KeyUp -= up;
            PressBack(activity);
            // With the handler removed, back is handled normally. BackPressed is raised while the
            // activity is not yet finishing, and it finishes afterwards.
            Assert.Equal(new[] { false }, back);
            Assert.True(activity.IsFinishing);
        }

        [Fact]
        public void J2_SlaveActivity_BindsRegisteredInstanceOnce()
        {
            var master = new SlaveActivity();
            var creates = 0;
            master.Create += b => creates++;
            // The master is registered under the key that the slave's intent carries in its
            // instance extra.
            SlaveActivity.Instances["j2"] = master;
            var slave = Host.Start<SlaveActivity>(new Intent(Application.Context, typeof(SlaveActivity)).PutExtra("instance", "j2"));
            Assert.Same(slave, master.Instance);
            // The slave binds itself to the master and the entry is removed, so a key can be used
            // only once.
            Assert.False(SlaveActivity.Instances.ContainsKey("j2"));

            var again = Host.Launch<SlaveActivity>(new Intent(Application.Context, typeof(SlaveActivity)).PutExtra("instance", "j2"));
            Assert.NotSame(slave, again);
            Assert.Same(slave, master.Instance);
            // The second launch finds no entry, so the master keeps the first slave and Create was
            // raised only once.
            Assert.Equal(1, creates);
        }

        [Theory]
        [InlineData(typeof(AppCompatPreferenceActivity))]
        [InlineData(typeof(App.AppCompatPreferenceActivity))]
        public void J4_AppCompatPreferenceActivity_RoutesThroughDelegate(Type type)
        {
            var activity = Run<global::Android.App.Activity>(type);
            // dynamic reaches MenuInflater, SupportActionBar and SetSupportActionBar by name on
            // either tested type.
            dynamic compat = activity;
            var view = new LinearLayout(activity);
            activity.SetContentView(view);
            Assert.Same(view, ((ViewGroup)activity.GetContentView()).GetChildAt(0));
            // Reads the private delegate field by reflection to check that MenuInflater comes from
            // that delegate.
            var appCompatDelegate = (global::Android.Support.V7.App.AppCompatDelegate)type.GetField("mAppCompatDelegate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(activity);
            Assert.Same(appCompatDelegate.MenuInflater, compat.MenuInflater);

            activity.Title = "Settings";
            Assert.Equal("Settings", (string)compat.SupportActionBar.Title);
            var toolbar = new global::Android.Support.V7.Widget.Toolbar(activity);
            // After a toolbar becomes the action bar, a title change is expected to reach both the
            // toolbar and SupportActionBar.
            compat.SetSupportActionBar(toolbar);
            activity.Title = "General";
            Assert.Equal("General", toolbar.Title);
            Assert.Equal("General", (string)compat.SupportActionBar.Title);
        }

        class Component : ContextDependentComponent { public Component(Context context) : base(context) { } }
        class AppSettings : Settings { }
        class BoundService : global::Android.App.Service { public override IBinder OnBind(Intent intent) => new Binder<BoundService>(this); }

        [Fact]
        public void J6_SmallParts_ContextBinderSettingsPermissions()
        {
            // A null context is rejected, and disposing the component drops its reference to the
            // context.
            Assert.Throws<ArgumentNullException>(() => new Component(null));
            var component = new Component(Application.Context);
            Assert.Same(Application.Context, component.Context);
            component.Dispose();
            Assert.Null(component.Context);

            var service = new BoundService();
            // The binder returned from OnBind exposes the service that created it.
            Assert.Same(service, ((Binder<BoundService>)service.OnBind(new Intent())).Service);

            ISettings settings = new AppSettings();
            object saved = null;
            settings.OnSave += (s, e) => saved = s;
            // Save raises OnSave with the settings object as sender.
            settings.Save();
            Assert.Same(settings, saved);

            var error = new PermissionsRequiredException(new[] { "a", "b" });
            // The permissions are joined with a comma and space inside a fixed sentence.
            Assert.Equal("Operation requires the following permission(s) to be executed: a, b.", error.Message);
            Assert.Equal(new[] { "a", "b" }, error.Permissions);
        }

        const string Connectivity = "android.net.conn.CONNECTIVITY_CHANGE";

        /// <summary>
        /// Registers its receiver on its context for connectivity broadcasts and unregisters it
        /// again. ReceiverActivity holds three of these.
        /// </summary>
        public class Registrar : IBroadcastReceiverRegistrar
        {
            public Context Context;
            public global::Android.Content.BroadcastReceiver Receiver;
            public void RegisterReceiver() => Context.RegisterReceiver(Receiver, new IntentFilter(Connectivity));
            public void UnregisterReceiver() => Context.UnregisterReceiver(Receiver);
        }

        /// <summary>
        /// Holds registrars in a public field, a private auto-property, and an internal property
        /// that reads from a private array. The test expects the registration extensions to reach
        /// all three.
        /// </summary>
        public class ReceiverActivity : global::Android.App.Activity
        {
            public readonly List<string> Log = new();
            public Registrar Proxy;
            Registrar Plain { get; set; }
            readonly object[] held;
            internal IBroadcastReceiverRegistrar Network => (IBroadcastReceiverRegistrar)held[0];
            public readonly ConnectivityActionBroadcastReceiver Receiver = new();

            public ReceiverActivity()
            {
                var proxy = new BroadcastReceiverProxy();
                proxy.BroadcastReceived += (c, i) => Log.Add("proxy");
                var receiver = new BroadcastReceiver();
                // Logs whether the receiving context is this activity.
                receiver.BroadcastReceived += (c, i) => Log.Add("plain " + (c == this));
                // Null network infos and a null reason log as empty text. A broadcast without
                // extras therefore yields "False", four spaces and "False".
                Receiver.ConnectivityEventReceived += (no, info, other, reason, failover) => Log.Add($"{no} {info?.TypeName} {other?.TypeName} {reason} {failover}");
                Proxy = new Registrar { Context = this, Receiver = proxy };
                Plain = new Registrar { Context = this, Receiver = receiver };
                held = new object[] { new Registrar { Context = this, Receiver = Receiver } };
            }
        }

        [Fact]
        public void J7_BroadcastReceivers_RegisterThroughContextRegistrars()
        {
            var activity = Host.Start<ReceiverActivity>();
            activity.RegisterBroadcastReceivers();
            // The first broadcast carries every extra the connectivity receiver reads and the
            // second carries none. The third comes after unregistering and must add nothing to the
            // log.
            activity.SendBroadcast(new Intent(Connectivity).PutExtra("noConnectivity", true).PutExtra("networkInfo", new NetworkInfo(1, 0, "WIFI", null))
                .PutExtra("otherNetwork", new NetworkInfo(0, 0, "MOBILE", null)).PutExtra("reason", "roaming").PutExtra("isFailover", true));
            activity.SendBroadcast(new Intent(Connectivity));
            activity.UnregisterBroadcastReceivers();
            activity.SendBroadcast(new Intent(Connectivity));
            Assert.Equal(new[] { "proxy", "plain True", "True WIFI MOBILE roaming True", "proxy", "plain True", "False    False" }, activity.Log);
        }

        [Fact]
        public void J8_SpeechRecognitionProvider_ReturnsSpokenPhrase()
        {
            var activity = Host.Start<App.Activity>();
            var answer = new Intent().PutStringArrayListExtra(RecognizerIntent.ExtraResults, new List<string> { "hello", "yellow" });
            // Every recognition launch is intercepted and answered with two candidate phrases.
            var monitor = Application.Instrumentation.AddMonitor(new IntentFilter(RecognizerIntent.ActionRecognizeSpeech), new Instrumentation.ActivityResult(Result.Ok, answer), true);
            var provider = new SpeechRecognitionProvider(activity, 7);
            (int, string) result = default;
            activity.ActivityResult += (c, r, d) => result = (c, provider.GetSpokenPhrase(d));
            provider.Launch();
            // Launch without an argument uses the request code 7 from the constructor, and
            // GetSpokenPhrase returns the first result.
            Assert.Equal((7, "hello"), result);
            provider.Launch(9);
            Assert.Equal(9, result.Item1);
            // The intercepted intent shows the defaults: a free-form language model, one result
            // and the default locale's language tag.
            var sent = monitor.Intents[0];
            Assert.Equal(RecognizerIntent.LanguageModelFreeForm, sent.GetStringExtra(RecognizerIntent.ExtraLanguageModel));
            Assert.Equal(1, sent.GetIntExtra(RecognizerIntent.ExtraMaxResults, 0));
            Assert.Equal(Java.Util.Locale.Default.ToLanguageTag(), sent.GetStringExtra(RecognizerIntent.ExtraLanguage));

            var extras = new Bundle();
            extras.PutString(RecognizerIntent.ExtraLanguageModel, "web_search");
            // The static Launch takes caller extras, and the model given here replaces the
            // default. It is the third launch, hence Intents[2].
            SpeechRecognitionProvider.Launch(activity, 8, extras);
            Assert.Equal(8, result.Item1);
            Assert.Equal("web_search", monitor.Intents[2].GetStringExtra(RecognizerIntent.ExtraLanguageModel));
            // An empty result list yields null.
            Assert.Null(provider.GetSpokenPhrase(new Intent().PutStringArrayListExtra(RecognizerIntent.ExtraResults, new List<string>())));
        }

        [Fact]
        public async Task J9_TextToSpeech_InitialisesAndReportsUtterances()
        {
            var activity = Host.Start<App.Activity>();
            // Awaiting the factory is expected to return an engine that is ready to speak.
            var tts = await activity.CreateTextToSpeechAsync();
            var listener = new Tts.UtteranceProgressListener();
            var log = new List<string>();
            var done = new TaskCompletionSource<bool>();
            listener.Started += id => log.Add("start " + id);
            // Done completes the task the test waits on. The wait is bounded at five seconds, so a
            // missing callback fails the test instead of hanging it.
            listener.Done += id => { log.Add("done " + id); done.SetResult(true); };
            tts.SetOnUtteranceProgressListener(listener);
            Assert.Equal(OperationResult.Success, tts.Speak("Hello", QueueMode.Flush, null, "u1"));
            await done.Task.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.Equal(new[] { "start u1", "done u1" }, log);

            // EngineStatus is static, so the error status is put back in finally. While it is set,
            // creation is expected to throw.
            TextToSpeech.EngineStatus = OperationResult.Error;
            try { await Assert.ThrowsAsync<Exception>(() => activity.CreateTextToSpeechAsync()); }
            finally { TextToSpeech.EngineStatus = OperationResult.Success; }
        }
    }
}
