/*
 * Exposes the activity's overridable lifecycle, input, menu and window callbacks as public C#
 * events, so code holding an instance can react to them without subclassing. Callbacks that return
 * nothing call the base implementation and then raise the matching event, except OnPause, OnStop
 * and OnDestroy, which raise the event first and then call base. Callbacks that return a value
 * invoke the event and use the base result only when the invocation yields null. For bool results
 * that happens only when no handler is attached; for reference results it also happens when a
 * handler returns null. The event delegates are the only state the class holds.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.OS;
using Android.Content;
using Android.Util;
using Android.Content.Res;
using Android.Net;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Text;
using Android.Runtime;
using Android.Graphics.Drawables.Shapes;
using Android.Media;
using Java.Lang;
using Android.Support.V7.App;
using Android.Support.V7.View;
using Android.Hardware;
using Android.Support.V7.Widget;
using Android.Support.V4.App;

namespace Universal.Android.App
{
    /// <summary>
    /// With no handlers attached every override ends up calling its base implementation, so an
    /// instance without subscribers behaves like a plain AppCompatActivity.
    /// </summary>
    public class AppCompatActivityProxy : AppCompatActivity
    {
        /// <summary>
        /// Action events such as this one are notifications only: base has already run (or, for
        /// Pause, Stop and Destroy, is about to run) regardless of what handlers do.
        /// </summary>
        public event Action<global::Android.Views.ActionMode> ActionModeFinished;
        public event Action<global::Android.Views.ActionMode> ActionModeStarted;
        public event Action<int, Intent> ActivityReenter;
        public event Action<int, Result, Intent> ActivityResult;
        public event Action<Resources.Theme, int, bool> ApplyThemeResource;
        public event Action<global::Android.App.Fragment> AttachFragment;
        public event Action<global::Android.Support.V4.App.Fragment> AttachSupportFragment;
        public event Action AttachedToWindow;
        public event Action BackPressed;
        public event Action<global::Android.App.Activity, ICharSequence> ChildTitleChanged;
        public event Action<Configuration> ConfigurationChanged;
        public event Action ContentChanged;
        /// <summary>
        /// For Func events such as this one, attaching any handler replaces the base call entirely;
        /// with several handlers, C# delegate invocation runs them all in subscription order and
        /// only the last handler's return value is used.
        /// </summary>
        public event Func<IMenuItem, bool> ContextItemSelected;
        public event Action<IMenu> ContextMenuClosed;
        /// <summary>
        /// Create and CreatePersistent correspond to the two OnCreate overloads and each is raised
        /// only from its own override.
        /// </summary>
        public event Action<Bundle> Create;
        public event Action<Bundle, PersistableBundle> CreatePersistent;
        public event Action<IContextMenu, View, IContextMenuContextMenuInfo> CreateContextMenu;
        /// <summary>
        /// A handler returning null counts as no answer: the ?? in OnCreateDescriptionFormatted
        /// then takes base.OnCreateDescriptionFormatted.
        /// </summary>
        public event Func<ICharSequence> CreateDescriptionFormatted;        
        public event Action<global::Android.App.TaskStackBuilder> CreateNavigateUpTaskStack;
        public event Func<IMenu, bool> CreateOptionsMenu;
        public event Func<int, IMenu, bool> CreatePanelMenu;
        public event Func<int, View> CreatePanelView;
        public event Action<global::Android.Support.V4.App.TaskStackBuilder> CreateSupportNavigateUpTaskStack;
        public event Func<Bitmap, Canvas, bool> CreateThumbnail;
        /// <summary>
        /// CreateView serves the three-argument OnCreateView and CreateViewParent the four-argument
        /// overload that also receives the parent view; the two are independent, so a handler on
        /// one does not see calls to the other.
        /// </summary>
        public event Func<string, Context, IAttributeSet, View> CreateView;
        public event Func<View, string, Context, IAttributeSet, View> CreateViewParent;
        public event Action Destroy;
        public event Action DetachedFromWindow;
        public event Action EnterAnimationComplete;
        public event Func<MotionEvent, bool> GenericMotionEvent;
        public event Func<Keycode, KeyEvent, bool> KeyDown;
        public event Func<Keycode, KeyEvent, bool> KeyLongPress;
        public event Func<Keycode, int, KeyEvent, bool> KeyMultiple;
        public event Func<Keycode, KeyEvent, bool> KeyShortcut;
        public event Func<Keycode, KeyEvent, bool> KeyUp;
        public event Action LocalVoiceInteractionStarted;
        public event Action LocalVoiceInteractionStopped;
        public event Action LowMemory;
        public event Func<int, IMenu, bool> MenuOpened;
        public event Action<bool, Configuration> MultiWindowModeChanged;
        public event Func<bool> NavigateUp;
        public event Func<global::Android.App.Activity, bool> NavigateUpFromChild;
        public event Action<Intent> NewIntent;
        public event Func<IMenuItem, bool> OptionsItemSelected;
        public event Action<IMenu> OptionsMenuClosed;
        public event Action<int, IMenu> PanelClosed;
        public event Action Pause;
        public event Action<bool, Configuration> PictureInPictureModeChanged;
        public event Action<Bundle> PostCreate;
        public event Action<Bundle, PersistableBundle> PostCreatePersistent;
        public event Action PostResume;
        public event Action<global::Android.App.TaskStackBuilder> PrepareNavigateUpTaskStack;
        public event Action<global::Android.Support.V4.App.TaskStackBuilder> PrepareSupportNavigateUpTaskStack;
        public event Func<IMenu, bool> PrepareOptionsMenu;
        public event Func<View, IMenu, bool> PrepareOptionsPanel;
        public event Func<int, View, IMenu, bool> PreparePanel;
        public event Action<global::Android.App.Assist.AssistContent> ProvideAssistContent;
        public event Action<Bundle> ProvideAssistData;
        public event Action<IList<global::Android.Views.KeyboardShortcutGroup>, IMenu, int> ProvideKeyboardShortcuts;
        public event Func<global::Android.Net.Uri> ProvideReferrer;
        public event Action<int, string[], Permission[]> RequestPermissionsResult;
        public event Action Restart;
        public event Action<Bundle> RestoreInstanceState;
        public event Action<Bundle, PersistableBundle> RestoreInstanceStatePersistent;
        public event Action Resume;
        public event Action ResumeFragments;
        /// <summary>
        /// A null returned by this handler falls back to
        /// base.OnRetainCustomNonConfigurationInstance, so a handler cannot force a null result
        /// while base returns something.
        /// </summary>
        public event Func<Java.Lang.Object> RetainCustomNonConfigurationInstance;
        public event Action<Bundle> SaveInstanceState;
        public event Action<Bundle, PersistableBundle> SaveInstanceStatePersistent;
        public event Func<bool> SearchRequested;
        public event Func<SearchEvent, bool> SearchRequestedEvent;
        public event Action Start;
        public event Action StateNotSaved;
        public event Action Stop;
        public event Action<global::Android.Support.V7.View.ActionMode> SupportActionModeFinished;
        public event Action<global::Android.Support.V7.View.ActionMode> SupportActionModeStarted;
        public event Func<bool> SupportNavigateUp;
        public event Action<ICharSequence, Color> TitleChanged;
        public event Func<MotionEvent, bool> TouchEvent;
        public event Func<MotionEvent, bool> TrackballEvent;
        public event Action<TrimMemory> TrimMemory;
        public event Action UserInteraction;
        public event Action UserLeaveHint;
        public event Action<WindowManagerLayoutParams> WindowAttributesChanged;
        public event Action<bool> WindowFocusChanged;
        /// <summary>
        /// The three action-mode Func events below return reference types, so a null from any of
        /// them lets base start the mode instead.
        /// </summary>
        public event Func<global::Android.Views.ActionMode.ICallback, global::Android.Views.ActionMode> WindowStartingActionMode;
        public event Func<global::Android.Views.ActionMode.ICallback, ActionModeType, global::Android.Views.ActionMode> WindowStartingActionModeType;
        public event Func<global::Android.Support.V7.View.ActionMode.ICallback, global::Android.Support.V7.View.ActionMode> WindowStartingSupportActionMode;

        
        public override void OnActionModeFinished(global::Android.Views.ActionMode mode)
        {
            base.OnActionModeFinished(mode);
            ActionModeFinished?.Invoke(mode);
        }

        public override void OnActionModeStarted(global::Android.Views.ActionMode mode)
        {
            base.OnActionModeStarted(mode);
            ActionModeStarted?.Invoke(mode);
        }

        public override void OnActivityReenter(int resultCode, Intent data)
        {
            base.OnActivityReenter(resultCode, data);
            ActivityReenter?.Invoke(resultCode, data);
        }

        /// <summary>
        /// OnActivityResult is protected in the base class; raising ActivityResult makes activity
        /// results visible to code outside the subclass, with requestCode telling the handler which
        /// request is being answered.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {           
            base.OnActivityResult(requestCode, resultCode, data);
            ActivityResult?.Invoke(requestCode, resultCode, data);
        }

        protected override void OnApplyThemeResource(Resources.Theme theme, int resId, bool first)
        {
            base.OnApplyThemeResource(theme, resId, first);
            ApplyThemeResource?.Invoke(theme, resId, first);
        }

        public override void OnAttachFragment(global::Android.App.Fragment fragment)
        {           
            base.OnAttachFragment(fragment);
            AttachFragment?.Invoke(fragment);
        }

        /// <summary>
        /// The support-library overload raises AttachSupportFragment rather than AttachFragment, so
        /// framework and support fragments are reported on separate events and a handler must
        /// subscribe to the one matching the fragment type it uses.
        /// </summary>
        public override void OnAttachFragment(global::Android.Support.V4.App.Fragment fragment)
        {
            base.OnAttachFragment(fragment);
            AttachSupportFragment?.Invoke(fragment);
        }

        public override void OnAttachedToWindow()
        {           
            base.OnAttachedToWindow();
            AttachedToWindow?.Invoke();
        }

        /// <summary>
        /// base.OnBackPressed always runs first, so BackPressed handlers are told after the default
        /// back handling (which may already have finished the activity) and have no way to cancel
        /// it.
        /// </summary>
        public override void OnBackPressed()
        {           
            base.OnBackPressed();
            BackPressed?.Invoke();
        }

        protected override void OnChildTitleChanged(global::Android.App.Activity childActivity, ICharSequence title)
        {           
            base.OnChildTitleChanged(childActivity, title);
            ChildTitleChanged?.Invoke(childActivity, title);
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {            
            base.OnConfigurationChanged(newConfig);
            ConfigurationChanged?.Invoke(newConfig);
        }

        public override void OnContentChanged()
        {          
            base.OnContentChanged();
            ContentChanged?.Invoke();
        }

        /// <summary>
        /// Invoke on a Func&lt;IMenuItem, bool&gt; through ?. yields bool?, which is null only when
        /// no handler is attached; a handler returning false is final and
        /// base.OnContextItemSelected is not called.
        /// </summary>
        public override bool OnContextItemSelected(IMenuItem item)
        {
            return ContextItemSelected?.Invoke(item) ?? base.OnContextItemSelected(item);
        }

        public override void OnContextMenuClosed(IMenu menu)
        {
            base.OnContextMenuClosed(menu);
            ContextMenuClosed?.Invoke(menu);
        }

        /// <summary>
        /// Create handlers run after base.OnCreate has returned, so whatever base sets up during
        /// creation is already in place when they run.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {            
            base.OnCreate(savedInstanceState);
            Create?.Invoke(savedInstanceState);
        }

        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {            
            base.OnCreate(savedInstanceState, persistentState);
            CreatePersistent?.Invoke(savedInstanceState, persistentState);
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {         
            base.OnCreateContextMenu(menu, v, menuInfo);
            CreateContextMenu?.Invoke(menu, v, menuInfo);
        }

        public override ICharSequence OnCreateDescriptionFormatted()
        {
            return CreateDescriptionFormatted?.Invoke() ?? base.OnCreateDescriptionFormatted();
        }

        public override void OnCreateNavigateUpTaskStack(global::Android.App.TaskStackBuilder builder)
        {
            base.OnCreateNavigateUpTaskStack(builder);
            CreateNavigateUpTaskStack?.Invoke(builder);
        }

        /// <summary>
        /// Example: a handler that inflates items and returns true makes that the whole answer;
        /// base.OnCreateOptionsMenu is skipped, so anything base would add or decide is lost while
        /// the handler is attached.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            return CreateOptionsMenu?.Invoke(menu) ?? base.OnCreateOptionsMenu(menu);
        }

        public override bool OnCreatePanelMenu(int featureId, IMenu menu)
        {
            return CreatePanelMenu?.Invoke(featureId, menu) ?? base.OnCreatePanelMenu(featureId, menu);
        }

        public override View OnCreatePanelView(int featureId)
        {
            return CreatePanelView?.Invoke(featureId) ?? base.OnCreatePanelView(featureId);
        }

        public override void OnCreateSupportNavigateUpTaskStack(global::Android.Support.V4.App.TaskStackBuilder builder)
        {
            base.OnCreateSupportNavigateUpTaskStack(builder);
            CreateSupportNavigateUpTaskStack?.Invoke(builder);
        }

        public override bool OnCreateThumbnail(Bitmap outBitmap, Canvas canvas)
        {
            return CreateThumbnail?.Invoke(outBitmap, canvas) ?? base.OnCreateThumbnail(outBitmap, canvas);
        }

        /// <summary>
        /// If the handler returns null for a tag it does not want to handle, base.OnCreateView
        /// creates the view as usual, so a handler only needs to answer the names it cares about.
        /// </summary>
        public override View OnCreateView(string name, Context context, IAttributeSet attrs)
        {
            return CreateView?.Invoke(name, context, attrs) ?? base.OnCreateView(name, context, attrs);
        }

        public override View OnCreateView(View parent, string name, Context context, IAttributeSet attrs)
        {
            return CreateViewParent?.Invoke(parent, name, context, attrs) ?? base.OnCreateView(parent, name, context, attrs);
        }     

        /// <summary>
        /// Destroy is raised before base.OnDestroy, reversing the base-first order used by most
        /// callbacks, so handlers run before base tears the activity down.
        /// </summary>
        protected override void OnDestroy()
        {
            Destroy?.Invoke();
            base.OnDestroy();
        }

        public override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            DetachedFromWindow?.Invoke();
        }

        public override void OnEnterAnimationComplete()
        {
            base.OnEnterAnimationComplete();
            EnterAnimationComplete?.Invoke();
        }

        public override bool OnGenericMotionEvent(MotionEvent e)
        {
            return GenericMotionEvent?.Invoke(e) ?? base.OnGenericMotionEvent(e);
        }

        /// <summary>
        /// Example: a KeyDown handler that returns false for Keycode.Back still stops
        /// base.OnKeyDown from running, so no key gets default processing while any KeyDown handler
        /// is attached, whatever it returns.
        /// </summary>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return KeyDown?.Invoke(keyCode, e) ?? base.OnKeyDown(keyCode, e);
        }

        public override bool OnKeyLongPress([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return KeyLongPress?.Invoke(keyCode, e) ?? base.OnKeyLongPress(keyCode, e);
        }

        /// <summary>
        /// repeatCount is forwarded unchanged; as with the other key events, base.OnKeyMultiple
        /// runs only when no handler is attached.
        /// </summary>
        public override bool OnKeyMultiple([GeneratedEnum] Keycode keyCode, int repeatCount, KeyEvent e)
        {
            return KeyMultiple?.Invoke(keyCode, repeatCount, e) ?? base.OnKeyMultiple(keyCode, repeatCount, e);
        }

        public override bool OnKeyShortcut([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return KeyShortcut?.Invoke(keyCode, e) ?? base.OnKeyShortcut(keyCode, e);
        }

        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return KeyUp?.Invoke(keyCode, e) ?? base.OnKeyUp(keyCode, e);
        }

        public override void OnLocalVoiceInteractionStarted()
        {
            base.OnLocalVoiceInteractionStarted();
            LocalVoiceInteractionStarted?.Invoke();
        }

        public override void OnLocalVoiceInteractionStopped()
        {
            base.OnLocalVoiceInteractionStopped();
            LocalVoiceInteractionStopped?.Invoke();
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            LowMemory?.Invoke();
        }

        /// <summary>
        /// A handler returning false here replaces the base answer outright; base.OnMenuOpened is
        /// not consulted once any handler is attached.
        /// </summary>
        public override bool OnMenuOpened(int featureId, IMenu menu)
        {
            return MenuOpened?.Invoke(featureId, menu) ?? base.OnMenuOpened(featureId, menu);
        }

        public override void OnMultiWindowModeChanged(bool isInMultiWindowMode, Configuration newConfig)
        {
            base.OnMultiWindowModeChanged(isInMultiWindowMode, newConfig);
            MultiWindowModeChanged?.Invoke(isInMultiWindowMode, newConfig);
        }

        /// <summary>
        /// NavigateUp and SupportNavigateUp are separate events for the framework and support
        /// navigate-up callbacks; each replaces only its own base call.
        /// </summary>
        public override bool OnNavigateUp()
        {
            return NavigateUp?.Invoke() ?? base.OnNavigateUp();
        }

        public override bool OnNavigateUpFromChild(global::Android.App.Activity child)
        {
            return NavigateUpFromChild?.Invoke(child) ?? base.OnNavigateUpFromChild(child);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            NewIntent?.Invoke(intent);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {           
            return OptionsItemSelected?.Invoke(item) ?? base.OnOptionsItemSelected(item);
        }

        public override void OnOptionsMenuClosed(IMenu menu)
        {
            base.OnOptionsMenuClosed(menu);
            OptionsMenuClosed?.Invoke(menu);
        }

        public override void OnPanelClosed(int featureId, IMenu menu)
        {
            base.OnPanelClosed(featureId, menu);
            PanelClosed?.Invoke(featureId, menu);
        }

        /// <summary>
        /// Pause is raised before base.OnPause, matching the teardown order used for Stop and
        /// Destroy.
        /// </summary>
        protected override void OnPause()
        {
            Pause?.Invoke();
            base.OnPause();
        }

        public override void OnPictureInPictureModeChanged(bool isInPictureInPictureMode, Configuration newConfig)
        {
            base.OnPictureInPictureModeChanged(isInPictureInPictureMode, newConfig);
            PictureInPictureModeChanged?.Invoke(isInPictureInPictureMode, newConfig);
        }

        /// <summary>
        /// PostCreate fires after base.OnPostCreate, so handlers run once base has finished its
        /// post-create step for the same savedInstanceState.
        /// </summary>
        protected override void OnPostCreate(Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            PostCreate?.Invoke(savedInstanceState);
        }

        public override void OnPostCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {           
            base.OnPostCreate(savedInstanceState, persistentState);
            PostCreatePersistent?.Invoke(savedInstanceState, persistentState);
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            PostResume?.Invoke();
        }

        public override void OnPrepareNavigateUpTaskStack(global::Android.App.TaskStackBuilder builder)
        {
            base.OnPrepareNavigateUpTaskStack(builder);
            PrepareNavigateUpTaskStack?.Invoke(builder);
        }

        /// <summary>
        /// The handler's bool becomes the result of OnPrepareOptionsMenu directly;
        /// base.OnPrepareOptionsMenu is skipped whenever a handler is attached.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            return PrepareOptionsMenu?.Invoke(menu) ?? base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Protected in the base class; PrepareOptionsPanel exposes it publicly with the same
        /// replace-or-fallback rule as the other bool callbacks.
        /// </summary>
        protected override bool OnPrepareOptionsPanel(View view, IMenu menu)
        {
            return PrepareOptionsPanel?.Invoke(view, menu) ?? base.OnPrepareOptionsPanel(view, menu);
        }

        public override bool OnPreparePanel(int featureId, View view, IMenu menu)
        {
            return PreparePanel?.Invoke(featureId, view, menu) ?? base.OnPreparePanel(featureId, view, menu);
        }

        public override void OnPrepareSupportNavigateUpTaskStack(global::Android.Support.V4.App.TaskStackBuilder builder)
        {
            base.OnPrepareSupportNavigateUpTaskStack(builder);
            PrepareSupportNavigateUpTaskStack?.Invoke(builder);
        }

        public override void OnProvideAssistContent(global::Android.App.Assist.AssistContent outContent)
        {
            base.OnProvideAssistContent(outContent);
            ProvideAssistContent?.Invoke(outContent);
        }

        public override void OnProvideAssistData(Bundle data)
        {
            base.OnProvideAssistData(data);
            ProvideAssistData?.Invoke(data);
        }

        public override void OnProvideKeyboardShortcuts(IList<global::Android.Views.KeyboardShortcutGroup> data, IMenu menu, int deviceId)
        {
            base.OnProvideKeyboardShortcuts(data, menu, deviceId);
            ProvideKeyboardShortcuts?.Invoke(data, menu, deviceId);
        }

        /// <summary>
        /// A handler returning null falls back to base.OnProvideReferrer rather than reporting no
        /// referrer.
        /// </summary>
        public override global::Android.Net.Uri OnProvideReferrer()
        {
            return ProvideReferrer?.Invoke() ?? base.OnProvideReferrer();
        }

        /// <summary>
        /// Base runs first, then handlers get the same requestCode, permissions and grantResults
        /// arrays, where grantResults[i] is the outcome for permissions[i].
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            RequestPermissionsResult?.Invoke(requestCode, permissions, grantResults);
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            Restart?.Invoke();
        }

        /// <summary>
        /// RestoreInstanceState fires after base has restored its own state from the same bundle,
        /// so values handlers read are on top of what base already applied.
        /// </summary>
        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            RestoreInstanceState?.Invoke(savedInstanceState);
        }

        public override void OnRestoreInstanceState(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnRestoreInstanceState(savedInstanceState, persistentState);
            RestoreInstanceStatePersistent?.Invoke(savedInstanceState, persistentState);
        }

        protected override void OnResume()
        {            
            base.OnResume();
            Resume?.Invoke();
        }

        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();
            ResumeFragments?.Invoke();
        }

        /// <summary>
        /// Same null-falls-back rule: a handler returning null lets
        /// base.OnRetainCustomNonConfigurationInstance decide the retained object.
        /// </summary>
        public override Java.Lang.Object OnRetainCustomNonConfigurationInstance()
        {
            return RetainCustomNonConfigurationInstance?.Invoke() ?? base.OnRetainCustomNonConfigurationInstance();
        }

        /// <summary>
        /// Handlers receive outState after base has written its entries, so they can add their own
        /// keys to the same Bundle; a handler that writes a key base also used overwrites base's
        /// value.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            SaveInstanceState?.Invoke(outState);
        }

        public override void OnSaveInstanceState(Bundle outState, PersistableBundle outPersistentState)
        {
            base.OnSaveInstanceState(outState, outPersistentState);
            SaveInstanceStatePersistent?.Invoke(outState, outPersistentState);
        }

        public override bool OnSearchRequested()
        {
            return SearchRequested?.Invoke() ?? base.OnSearchRequested();
        }

        public override bool OnSearchRequested(SearchEvent searchEvent)
        {
            return SearchRequestedEvent?.Invoke(searchEvent) ?? base.OnSearchRequested(searchEvent);
        }

        protected override void OnStart()
        {
            base.OnStart();
            Start?.Invoke();
        }

        public override void OnStateNotSaved()
        {
            base.OnStateNotSaved();
            StateNotSaved?.Invoke();
        }

        /// <summary>
        /// Stop is raised before base.OnStop, so handlers run before base's own stop processing.
        /// </summary>
        protected override void OnStop()
        {
            Stop?.Invoke();
            base.OnStop();
        }

        public override void OnSupportActionModeFinished(global::Android.Support.V7.View.ActionMode mode)
        {
            base.OnSupportActionModeFinished(mode);
            SupportActionModeFinished?.Invoke(mode);
        }

        public override void OnSupportActionModeStarted(global::Android.Support.V7.View.ActionMode mode)
        {
            base.OnSupportActionModeStarted(mode);
            SupportActionModeStarted?.Invoke(mode);
        }

        public override bool OnSupportNavigateUp()
        {
            return SupportNavigateUp?.Invoke() ?? base.OnSupportNavigateUp();
        }

        protected override void OnTitleChanged(ICharSequence title, Color color)
        {
            base.OnTitleChanged(title, color);
            TitleChanged?.Invoke(title, color);
        }

        /// <summary>
        /// Touch and trackball handlers replace base handling entirely; returning false from a
        /// handler does not let base.OnTouchEvent or base.OnTrackballEvent run.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            return TouchEvent?.Invoke(e) ?? base.OnTouchEvent(e);
        }

        public override bool OnTrackballEvent(MotionEvent e)
        {
            return TrackballEvent?.Invoke(e) ?? base.OnTrackballEvent(e);
        }

        /// <summary>
        /// level is forwarded unchanged to TrimMemory handlers after base.OnTrimMemory has run.
        /// </summary>
        public override void OnTrimMemory([GeneratedEnum] TrimMemory level)
        {
            base.OnTrimMemory(level);
            TrimMemory?.Invoke(level);
        }

        public override void OnUserInteraction()
        {
            base.OnUserInteraction();
            UserInteraction?.Invoke();
        }

        protected override void OnUserLeaveHint()
        {            
            base.OnUserLeaveHint();
            UserLeaveHint?.Invoke();
        }

        public override void OnWindowAttributesChanged(WindowManagerLayoutParams @params)
        {
            base.OnWindowAttributesChanged(@params);
            WindowAttributesChanged?.Invoke(@params);
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            WindowFocusChanged?.Invoke(hasFocus);
        }

        public override global::Android.Views.ActionMode OnWindowStartingActionMode(global::Android.Views.ActionMode.ICallback callback)
        {
            return WindowStartingActionMode?.Invoke(callback) ?? base.OnWindowStartingActionMode(callback);
        }

        /// <summary>
        /// This overload carries the ActionModeType and raises WindowStartingActionModeType, not
        /// WindowStartingActionMode, so a handler on the one-argument event does not see these
        /// calls.
        /// </summary>
        public override global::Android.Views.ActionMode OnWindowStartingActionMode(global::Android.Views.ActionMode.ICallback callback, [GeneratedEnum] ActionModeType type)
        {
            return WindowStartingActionModeType?.Invoke(callback, type) ?? base.OnWindowStartingActionMode(callback, type);
        }

        /// <summary>
        /// Support-library action modes go through WindowStartingSupportActionMode; as with the
        /// framework overloads, a null result hands the decision back to base.
        /// </summary>
        public override global::Android.Support.V7.View.ActionMode OnWindowStartingSupportActionMode(global::Android.Support.V7.View.ActionMode.ICallback callback)
        {
            return WindowStartingSupportActionMode?.Invoke(callback) ?? base.OnWindowStartingSupportActionMode(callback);
        }
    }
}
