// Stand-in for the Android platform: Activity with its lifecycle, results, permissions and key dispatch; Instrumentation monitors.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    public class Fragment : Java.Lang.Object { }
    public class TaskStackBuilder : Java.Lang.Object { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : System.Attribute { public string Label { get; set; } }

    public class Activity : ContextWrapper
    {
        enum State { New, Created, Started, Resumed, Paused, Stopped, Destroyed }
        State state;
        Window window;
        Activity caller;
        int requestCode = -1;
        bool trackingBack, attached;
        readonly List<(int Code, Result Result, Intent Data)> pendingResults = new();
        ICharSequence title;

        public Activity() : base(null) { }

        public virtual Intent Intent { get; set; }
        public Window Window => window ??= new Window(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => state == State.Destroyed;
        public string Title { get => TitleFormatted?.ToString(); set => TitleFormatted = value == null ? null : new Java.Lang.String(value); }
        public ICharSequence TitleFormatted { get => title; set { title = value; OnTitleChanged(value, default); } }

        public virtual void SetContentView(int layoutResID) { Window.SetContentView(layoutResID); OnContentChanged(); }
        public virtual void SetContentView(View view) { Window.SetContentView(view); OnContentChanged(); }
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) { Window.SetContentView(view, @params); OnContentChanged(); }
        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params) { Window.AddContentView(view, @params); OnContentChanged(); }
        public virtual View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        /// <summary>
        /// Runs the action at once on the calling thread; Android does that only when called on the
        /// UI thread and otherwise posts the action to the main looper.
        /// </summary>
        public void RunOnUiThread(Action action) => action();
        /// <summary>
        /// Does nothing here; Android calls OnCreateOptionsMenu again the next time the menu is
        /// shown.
        /// </summary>
        public virtual void InvalidateOptionsMenu() { }

        // Lifecycle, driven by StartActivity / Finish as the system would.
        internal static void Launch(Intent intent, Activity from, int requestCode, Bundle options)
        {
            var monitor = Application.Instrumentation.Check(intent);
            if (monitor != null && monitor.IsBlocking)
            {
                if (from != null && requestCode >= 0 && monitor.Result != null) from.DeliverResult(requestCode, monitor.Result.ResultCode, monitor.Result.ResultData);
                return;
            }
            // Only an explicit component is resolved, by type or by class name across loaded
            // assemblies; unlike Android, an intent with only an action or data never matches a
            // declared filter and throws ActivityNotFoundException.
            var type = intent.Component?.Type ?? (intent.Component == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(intent.Component.ClassName)).FirstOrDefault(t => t != null));
            if (type == null || !typeof(Activity).IsAssignableFrom(type)) throw new ActivityNotFoundException("No Activity found to handle " + intent);
            var activity = (Activity)Activator.CreateInstance(type);
            activity.AttachBaseContext(Application.Context);
            activity.Intent = intent;
            activity.caller = from;
            activity.requestCode = requestCode;
            if (monitor != null) monitor.Hit(intent);
            var previous = Application.Stack.LastOrDefault();
            if (previous?.state == State.Resumed) { previous.OnUserLeaveHint(); previous.PerformPause(); }
            Application.Stack.Add(activity);
            // The new activity is created, started and resumed before StartActivity returns;
            // Android runs the launch later, after the calling method has returned.
            activity.PerformCreate();
            if (previous != null && Application.Stack.LastOrDefault() != previous && previous.state == State.Paused) previous.PerformStop();
        }

        void PerformCreate()
        {
            state = State.Created;
            // savedInstanceState is always null, and the stub never saves or restores state, so
            // OnRestoreInstanceState is never called as Android does after recreation.
            OnCreate(null);
            if (IsFinishing) return;
            state = State.Started;
            OnStart();
            if (IsFinishing) return;
            title ??= GetType().GetCustomAttributes(typeof(ActivityAttribute), true).OfType<ActivityAttribute>().FirstOrDefault()?.Label is string l ? new Java.Lang.String(l) : null;
            OnPostCreate(null);
            if (IsFinishing) return;
            PerformResume();
        }

        void PerformResume()
        {
            foreach (var r in pendingResults.ToList()) { pendingResults.Remove(r); OnActivityResult(r.Code, r.Result, r.Data); if (IsFinishing) return; }
            state = State.Resumed;
            OnResume();
            if (IsFinishing) return;
            OnPostResume();
            if (!attached && !IsFinishing) { attached = true; OnAttachedToWindow(); }
            if (!IsFinishing) OnWindowFocusChanged(true);
        }

        void PerformPause() { state = State.Paused; OnPause(); OnWindowFocusChanged(false); }
        void PerformStop() { state = State.Stopped; OnStop(); }

        void DeliverResult(int code, Result result, Intent data)
        {
            if (state == State.Resumed) OnActivityResult(code, result, data);
            else pendingResults.Add((code, result, data));
        }

        /// <summary>
        /// Runs the whole teardown and the next activity's resume inside this call; Android's
        /// Finish only requests them and the callbacks follow later.
        /// </summary>
        public virtual void Finish()
        {
            if (IsFinishing || state == State.Destroyed) return;
            IsFinishing = true;
            // The caller always gets Canceled with no data; in Android it gets whatever SetResult
            // stored, Canceled only by default.
            if (caller != null && requestCode >= 0) caller.DeliverResult(requestCode, Result.Canceled, null);
            if (state == State.Resumed) PerformPause();
            bool top = Application.Stack.LastOrDefault() == this;
            Application.Stack.Remove(this);
            var next = top ? Application.Stack.LastOrDefault() : null;
            if (next != null && next.state == State.Stopped) { next.state = State.Started; next.OnRestart(); next.OnStart(); }
            if (next != null && (next.state == State.Started || next.state == State.Paused)) next.PerformResume();
            if (state == State.Started || state == State.Paused) PerformStop();
            if (state != State.New) { state = State.Destroyed; OnDestroy(); }
            if (attached) { attached = false; OnDetachedFromWindow(); }
        }

        public void FinishAffinity()
        {
            var i = Application.Stack.IndexOf(this);
            foreach (var a in Application.Stack.Take(i + 1).Reverse().ToList()) a.Finish();
            if (i < 0) Finish();
        }

        public void StartActivityForResult(Intent intent, int requestCode) => StartActivityForResult(intent, requestCode, null);
        public virtual void StartActivityForResult(Intent intent, int requestCode, Bundle options) => Launch(intent, this, requestCode, options);
        public override void StartActivity(Intent intent) => Launch(intent, this, -1, null);

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var declared = AppManifest.Permissions;
            // Every permission declared in the manifest is granted at once with no prompt, and the
            // result callback runs before RequestPermissions returns; Android asks the user and
            // answers later.
            var results = permissions.Select(p =>
            {
                if (declared.Contains(p)) Application.Granted.Add(p);
                return CheckSelfPermission(p);
            }).ToArray();
            OnRequestPermissionsResult(requestCode, permissions, results);
        }

        // Input dispatch from the host, as the window would deliver it.
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (e.Action == KeyEventActions.Down) OnUserInteraction();
            if (Window.DecorView.DispatchKeyEvent(e)) return true;
            return e.Action switch
            {
                KeyEventActions.Down => e.RepeatCount > 0 && OnKeyLongPress(e.KeyCode, e) || OnKeyDown(e.KeyCode, e),
                KeyEventActions.Up => OnKeyUp(e.KeyCode, e),
                _ => OnKeyMultiple(e.KeyCode, e.RepeatCount, e),
            };
        }

        public virtual void OnActionModeFinished(ActionMode mode) { }
        public virtual void OnActionModeStarted(ActionMode mode) { }
        public virtual void OnActivityReenter(int resultCode, Intent data) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnApplyThemeResource(Resources.Theme theme, int resid, bool first) { }
        public virtual void OnAttachFragment(Fragment fragment) { }
        public virtual void OnAttachedToWindow() { }
        public virtual void OnBackPressed() => Finish();
        protected virtual void OnChildTitleChanged(Activity childActivity, ICharSequence title) { }
        public virtual void OnConfigurationChanged(Configuration newConfig) { }
        public virtual void OnContentChanged() { }
        public virtual bool OnContextItemSelected(IMenuItem item) => false;
        public virtual void OnContextMenuClosed(IMenu menu) { }
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState) => OnCreate(savedInstanceState);
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public virtual ICharSequence OnCreateDescriptionFormatted() => null;
        public virtual void OnCreateNavigateUpTaskStack(TaskStackBuilder builder) { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnCreatePanelMenu(int featureId, IMenu menu) => featureId == 0 && OnCreateOptionsMenu(menu);
        public virtual View OnCreatePanelView(int featureId) => null;
        public virtual bool OnCreateThumbnail(Bitmap outBitmap, Canvas canvas) => false;
        public virtual View OnCreateView(string name, Context context, IAttributeSet attrs) => null;
        public virtual View OnCreateView(View parent, string name, Context context, IAttributeSet attrs) => OnCreateView(name, context, attrs);
        protected virtual void OnDestroy() { }
        public virtual void OnDetachedFromWindow() { }
        public virtual void OnEnterAnimationComplete() { }
        public virtual bool OnGenericMotionEvent(MotionEvent e) => false;
        public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back) return false;
            trackingBack = true;
            return true;
        }
        public virtual bool OnKeyLongPress(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyMultiple(Keycode keyCode, int repeatCount, KeyEvent e) => false;
        public virtual bool OnKeyShortcut(Keycode keyCode, KeyEvent e) => false;
        public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode != Keycode.Back || !trackingBack) return false;
            trackingBack = false;
            OnBackPressed();
            return true;
        }
        public virtual void OnLocalVoiceInteractionStarted() { }
        public virtual void OnLocalVoiceInteractionStopped() { }
        public virtual void OnLowMemory() { }
        public virtual bool OnMenuItemSelected(int featureId, IMenuItem item) => featureId == 0 ? OnOptionsItemSelected(item) : featureId == 6 && OnContextItemSelected(item);
        public virtual bool OnMenuOpened(int featureId, IMenu menu) => true;
        public virtual void OnMultiWindowModeChanged(bool isInMultiWindowMode, Configuration newConfig) { }
        public virtual bool OnNavigateUp() => false;
        public virtual bool OnNavigateUpFromChild(Activity child) => OnNavigateUp();
        protected virtual void OnNewIntent(Intent intent) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnOptionsMenuClosed(IMenu menu) { }
        public virtual void OnPanelClosed(int featureId, IMenu menu) { }
        protected virtual void OnPause() { }
        public virtual void OnPictureInPictureModeChanged(bool isInPictureInPictureMode, Configuration newConfig) { }
        protected virtual void OnPostCreate(Bundle savedInstanceState) => OnTitleChanged(title, default);
        public virtual void OnPostCreate(Bundle savedInstanceState, PersistableBundle persistentState) => OnPostCreate(savedInstanceState);
        protected virtual void OnPostResume() { }
        public virtual void OnPrepareNavigateUpTaskStack(TaskStackBuilder builder) { }
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnPreparePanel(int featureId, View view, IMenu menu) => featureId != 0 || OnPrepareOptionsMenu(menu);
        public virtual void OnProvideAssistContent(Android.App.Assist.AssistContent outContent) { }
        public virtual void OnProvideAssistData(Bundle data) { }
        public virtual void OnProvideKeyboardShortcuts(IList<KeyboardShortcutGroup> data, IMenu menu, int deviceId) { }
        public virtual Android.Net.Uri OnProvideReferrer() => null;
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        protected virtual void OnRestart() { }
        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState) { }
        public virtual void OnRestoreInstanceState(Bundle savedInstanceState, PersistableBundle persistentState) { if (savedInstanceState != null) OnRestoreInstanceState(savedInstanceState); }
        protected virtual void OnResume() { }
        public virtual Java.Lang.Object OnRetainNonConfigurationInstance() => null;
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnSaveInstanceState(Bundle outState, PersistableBundle outPersistentState) => OnSaveInstanceState(outState);
        public virtual bool OnSearchRequested() => true;
        public virtual bool OnSearchRequested(SearchEvent searchEvent) => OnSearchRequested();
        protected virtual void OnStart() { }
        public virtual void OnStateNotSaved() { }
        protected virtual void OnStop() { }
        protected virtual void OnTitleChanged(ICharSequence title, Color color) { }
        public virtual bool OnTouchEvent(MotionEvent e) => false;
        public virtual bool OnTrackballEvent(MotionEvent e) => false;
        public virtual void OnTrimMemory(TrimMemory level) { }
        public virtual void OnUserInteraction() { }
        protected virtual void OnUserLeaveHint() { }
        public virtual void OnWindowAttributesChanged(WindowManagerLayoutParams @params) { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        public virtual ActionMode OnWindowStartingActionMode(ActionMode.ICallback callback) => null;
        public virtual ActionMode OnWindowStartingActionMode(ActionMode.ICallback callback, ActionModeType type) => type == ActionModeType.Primary ? OnWindowStartingActionMode(callback) : null;
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException { public ActivityNotFoundException(string message) : base(message) { } }

    public class Instrumentation : Java.Lang.Object
    {
        readonly List<ActivityMonitor> monitors = new();

        public ActivityMonitor AddMonitor(IntentFilter filter, ActivityResult result, bool block) { var m = new ActivityMonitor(filter, result, block); AddMonitor(m); return m; }
        public void AddMonitor(ActivityMonitor monitor) => monitors.Add(monitor);
        public void RemoveMonitor(ActivityMonitor monitor) => monitors.Remove(monitor);
        internal ActivityMonitor Check(Intent intent)
        {
            var m = monitors.FirstOrDefault(x => x.Matches(intent));
            if (m != null && m.IsBlocking) m.Hit(intent);
            return m;
        }

        public sealed class ActivityResult : Java.Lang.Object
        {
            public ActivityResult(Result resultCode, Intent resultData) { ResultCode = resultCode; ResultData = resultData; }
            public Result ResultCode { get; }
            public Intent ResultData { get; }
        }

        public class ActivityMonitor : Java.Lang.Object
        {
            public ActivityMonitor() { IsBlocking = true; }
            public ActivityMonitor(IntentFilter which, ActivityResult result, bool block) { Filter = which; Result = result; IsBlocking = block; }
            public IntentFilter Filter { get; }
            public ActivityResult Result { get; private set; }
            public virtual ActivityResult OnStartActivity(Intent intent) => null;
            public bool IsBlocking { get; }
            public int Hits { get; private set; }
            public List<Intent> Intents { get; } = new();
            internal bool Matches(Intent intent) => Filter?.Matches(intent) ?? (Result = OnStartActivity(intent)) != null;
            internal void Hit(Intent intent) { Hits++; Intents.Add(intent); }
        }
    }
}

namespace Android.App.Assist
{
    public class AssistContent : Java.Lang.Object { }
}
