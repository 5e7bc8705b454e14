/*
 * Subclasses the platform Activity so that each lifecycle, menu, input and window callback it
 * overrides is also exposed as a public C# event, letting outside code subscribe instead of
 * deriving a new class. Callbacks that return nothing run the base implementation first and then
 * raise the matching event. Destroy, pause and stop are the exceptions: they raise the event
 * first. Callbacks that return a value ask the matching Func event first and use the base
 * implementation only when no handler is attached or, for object results, when the handler yields
 * null. BindEvents copies every handler list from another instance of this class onto this one,
 * replacing what was there.
 */
using System;
using System.Collections.Generic;

namespace Universal.Android.App
{
    /// <summary>
    /// The global:: prefix is needed throughout. Inside the Universal.Android.App namespace, an
    /// unqualified Android.App.Activity would resolve to Universal.Android.App.Activity, which is
    /// this class itself. The base type and every platform type below are therefore spelled from
    /// the global root.
    /// </summary>
    public class Activity : global::Android.App.Activity
    {
        /// <summary>
        /// Each event is field-like, so it stays null until someone subscribes; the overrides below
        /// test it with ?. and treat null as no handlers. Callbacks without a result use Action
        /// delegates, while callbacks that return a value use Func delegates whose result replaces
        /// the base result. Because delegates are multicast, several handlers can be attached, and
        /// they run in subscription order.
        /// </summary>
        public event System.Action<global::Android.Views.ActionMode> ActionModeFinished;
        public event System.Action<global::Android.Views.ActionMode> ActionModeStarted;
        public event System.Action<int, global::Android.Content.Intent> ActivityReenter;
        /// <summary>
        /// Raised for every request code, so handlers must compare requestCode themselves to pick
        /// out their own result.
        /// </summary>
        public event System.Action<int, global::Android.App.Result, global::Android.Content.Intent> ActivityResult;
        public event System.Action<global::Android.Content.Res.Resources.Theme, int, bool> ApplyThemeResource;
        public event System.Action<global::Android.App.Fragment> AttachFragment;
        public event System.Action AttachedToWindow;
        public event System.Action BackPressed;
        public event System.Action<global::Android.App.Activity, Java.Lang.ICharSequence> ChildTitleChanged;
        public event System.Action<global::Android.Content.Res.Configuration> ConfigurationChanged;
        public event System.Action ContentChanged;
        /// <summary>
        /// With more than one handler attached, every handler runs but only the value returned by
        /// the last one is used. The base method is then skipped even if that value is false. The
        /// same holds for every other Func event below that returns bool.
        /// </summary>
        public event System.Func<global::Android.Views.IMenuItem, bool> ContextItemSelected;
        public event System.Action<global::Android.Views.IMenu> ContextMenuClosed;
        /// <summary>
        /// Create and CreatePersistent are tied to the two different OnCreate overloads, so a
        /// handler attached to one is not raised when the platform calls the other. The same split
        /// applies to PostCreate, RestoreInstanceState and SaveInstanceState and their Persistent
        /// variants.
        /// </summary>
        public event System.Action<global::Android.OS.Bundle> Create;
        public event System.Action<global::Android.OS.Bundle, global::Android.OS.PersistableBundle> CreatePersistent;
        public event System.Action<global::Android.Views.IContextMenu, global::Android.Views.View, global::Android.Views.IContextMenuContextMenuInfo> CreateContextMenu;
        /// <summary>
        /// For Func events that return an object, a handler returning null counts the same as no
        /// handler: the ?? operator then falls back to the base implementation.
        /// </summary>
        public event System.Func<Java.Lang.ICharSequence> CreateDescriptionFormatted;
        public event System.Action<global::Android.App.TaskStackBuilder> CreateNavigateUpTaskStack;
        public event System.Func<global::Android.Views.IMenu, bool> CreateOptionsMenu;
        public event System.Func<int, global::Android.Views.IMenu, bool> CreatePanelMenu;
        public event System.Func<int, global::Android.Views.View> CreatePanelView;
        public event System.Func<global::Android.Graphics.Bitmap, global::Android.Graphics.Canvas, bool> CreateThumbnail;
        /// <summary>
        /// CreateView serves the three-argument OnCreateView, and CreateViewParent serves the
        /// overload that also receives the parent view. Each falls back to base when its handler
        /// returns null.
        /// </summary>
        public event System.Func<string, global::Android.Content.Context, global::Android.Util.IAttributeSet, global::Android.Views.View> CreateView;
        public event System.Func<global::Android.Views.View, string, global::Android.Content.Context, global::Android.Util.IAttributeSet, global::Android.Views.View> CreateViewParent;
        public event System.Action Destroy;
        public event System.Action DetachedFromWindow;
        public event System.Action EnterAnimationComplete;
        public event System.Func<global::Android.Views.MotionEvent, bool> GenericMotionEvent;
        public event System.Func<global::Android.Views.Keycode, global::Android.Views.KeyEvent, bool> KeyDown;
        public event System.Func<global::Android.Views.Keycode, global::Android.Views.KeyEvent, bool> KeyLongPress;
        public event System.Func<global::Android.Views.Keycode, int, global::Android.Views.KeyEvent, bool> KeyMultiple;
        public event System.Func<global::Android.Views.Keycode, global::Android.Views.KeyEvent, bool> KeyShortcut;
        public event System.Func<global::Android.Views.Keycode, global::Android.Views.KeyEvent, bool> KeyUp;
        public event System.Action LocalVoiceInteractionStarted;
        public event System.Action LocalVoiceInteractionStopped;
        public event System.Action LowMemory;
        public event System.Func<int, global::Android.Views.IMenuItem, bool> MenuItemSelected;
        public event System.Func<int, global::Android.Views.IMenu, bool> MenuOpened;
        public event System.Action<bool, global::Android.Content.Res.Configuration> MultiWindowModeChanged;
        public event System.Func<bool> NavigateUp;
        public event System.Func<global::Android.App.Activity, bool> NavigateUpFromChild;
        public event System.Action<global::Android.Content.Intent> NewIntent;
        public event System.Func<global::Android.Views.IMenuItem, bool> OptionsItemSelected;
        public event System.Action<global::Android.Views.IMenu> OptionsMenuClosed;
        public event System.Action<int, global::Android.Views.IMenu> PanelClosed;
        public event System.Action Pause;
        public event System.Action<bool, global::Android.Content.Res.Configuration> PictureInPictureModeChanged;
        public event System.Action<global::Android.OS.Bundle> PostCreate;
        public event System.Action<global::Android.OS.Bundle, global::Android.OS.PersistableBundle> PostCreatePersistent;
        public event System.Action PostResume;
        public event System.Action<global::Android.App.TaskStackBuilder> PrepareNavigateUpTaskStack;
        public event System.Func<global::Android.Views.IMenu, bool> PrepareOptionsMenu;
        public event System.Func<int, global::Android.Views.View, global::Android.Views.IMenu, bool> PreparePanel;
        public event System.Action<global::Android.App.Assist.AssistContent> ProvideAssistContent;
        public event System.Action<global::Android.OS.Bundle> ProvideAssistData;
        public event System.Action<IList<global::Android.Views.KeyboardShortcutGroup>, global::Android.Views.IMenu, int> ProvideKeyboardShortcuts;
        public event System.Func<global::Android.Net.Uri> ProvideReferrer;
        public event System.Action<int, string[], global::Android.Content.PM.Permission[]> RequestPermissionsResult;
        public event System.Action Restart;
        public event System.Action<global::Android.OS.Bundle> RestoreInstanceState;
        public event System.Action<global::Android.OS.Bundle, global::Android.OS.PersistableBundle> RestoreInstanceStatePersistent;
        public event System.Action Resume;
        public event System.Func<Java.Lang.Object> RetainNonConfigurationInstance;
        public event System.Action<global::Android.OS.Bundle> SaveInstanceState;
        public event System.Action<global::Android.OS.Bundle, global::Android.OS.PersistableBundle> SaveInstanceStatePersistent;
        public event System.Func<bool> SearchRequested;
        /// <summary>
        /// SearchRequested serves the parameterless OnSearchRequested, and SearchRequestedEvent
        /// serves the overload taking a SearchEvent; they are raised independently of each other.
        /// </summary>
        public event System.Func<global::Android.Views.SearchEvent, bool> SearchRequestedEvent;
        public event System.Action Start;
        public event System.Action StateNotSaved;
        public event System.Action Stop;
        public event System.Action<Java.Lang.ICharSequence, global::Android.Graphics.Color> TitleChanged;
        public event System.Func<global::Android.Views.MotionEvent, bool> TouchEvent;
        public event System.Func<global::Android.Views.MotionEvent, bool> TrackballEvent;
        public event System.Action<global::Android.Content.TrimMemory> TrimMemory;
        public event System.Action UserInteraction;
        public event System.Action UserLeaveHint;
        public event System.Action<global::Android.Views.WindowManagerLayoutParams> WindowAttributesChanged;
        public event System.Action<bool> WindowFocusChanged;
        /// <summary>
        /// Pairs with the one-argument OnWindowStartingActionMode, while
        /// WindowStartingActionModeType pairs with the overload that also takes an ActionModeType.
        /// </summary>
        public event System.Func<global::Android.Views.ActionMode.ICallback, global::Android.Views.ActionMode> WindowStartingActionMode;
        public event System.Func<global::Android.Views.ActionMode.ICallback, global::Android.Views.ActionModeType, global::Android.Views.ActionMode> WindowStartingActionModeType;

        /// <summary>
        /// Void callbacks follow this shape: the base implementation runs first and the event is
        /// raised afterwards. Handlers therefore observe the state the base class has already set
        /// up, and no handler can prevent or change the base behaviour. If a handler throws, the
        /// exception leaves this method after base has completed.
        /// </summary>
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

        public override void OnActivityReenter(int resultCode, global::Android.Content.Intent data)
        {
            base.OnActivityReenter(resultCode, data);
            ActivityReenter?.Invoke(resultCode, data);
        }

        protected override void OnActivityResult(int requestCode, global::Android.App.Result resultCode, global::Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            ActivityResult?.Invoke(requestCode, resultCode, data);
        }

        protected override void OnApplyThemeResource(global::Android.Content.Res.Resources.Theme theme, int resId, bool first)
        {
            base.OnApplyThemeResource(theme, resId, first);
            ApplyThemeResource?.Invoke(theme, resId, first);
        }

        public override void OnAttachFragment(global::Android.App.Fragment fragment)
        {
            base.OnAttachFragment(fragment);
            AttachFragment?.Invoke(fragment);
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            AttachedToWindow?.Invoke();
        }

        /// <summary>
        /// The base call runs before the handlers, so any default back handling has already
        /// happened by the time BackPressed is raised. Handlers can react to it but cannot cancel
        /// it.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            BackPressed?.Invoke();
        }

        protected override void OnChildTitleChanged(global::Android.App.Activity childActivity, Java.Lang.ICharSequence title)
        {
            base.OnChildTitleChanged(childActivity, title);
            ChildTitleChanged?.Invoke(childActivity, title);
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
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
        /// Value-returning callbacks use this shape. ContextItemSelected?.Invoke(item) yields a
        /// bool? that is null only when no handler is attached, and only then does ?? call base.
        /// Example: with one handler returning false, the method returns false and
        /// base.OnContextItemSelected never runs; with no handler, the base result is returned.
        /// </summary>
        public override bool OnContextItemSelected(global::Android.Views.IMenuItem item)
        {
            return ContextItemSelected?.Invoke(item) ?? base.OnContextItemSelected(item);
        }

        public override void OnContextMenuClosed(global::Android.Views.IMenu menu)
        {
            base.OnContextMenuClosed(menu);
            ContextMenuClosed?.Invoke(menu);
        }

        /// <summary>
        /// Calling base.OnCreate before raising Create means handlers run against an activity the
        /// base class has already initialised. savedInstanceState is forwarded as received, so
        /// handlers must accept null on a fresh start.
        /// </summary>
        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Create?.Invoke(savedInstanceState);
        }

        /// <summary>
        /// Only raised when the platform uses the persistable overload; handlers attached to Create
        /// are not called from here. persistentState is passed along as received.
        /// </summary>
        public override void OnCreate(global::Android.OS.Bundle savedInstanceState, global::Android.OS.PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);
            CreatePersistent?.Invoke(savedInstanceState, persistentState);
        }

        public override void OnCreateContextMenu(global::Android.Views.IContextMenu menu, global::Android.Views.View v, global::Android.Views.IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);
            CreateContextMenu?.Invoke(menu, v, menuInfo);
        }

        /// <summary>
        /// If the handler returns null, base.OnCreateDescriptionFormatted provides the description,
        /// so a handler cannot use null to suppress the base value.
        /// </summary>
        public override Java.Lang.ICharSequence OnCreateDescriptionFormatted()
        {
            return CreateDescriptionFormatted?.Invoke() ?? base.OnCreateDescriptionFormatted();
        }

        public override void OnCreateNavigateUpTaskStack(global::Android.App.TaskStackBuilder builder)
        {
            base.OnCreateNavigateUpTaskStack(builder);
            CreateNavigateUpTaskStack?.Invoke(builder);
        }

        public override bool OnCreateOptionsMenu(global::Android.Views.IMenu menu)
        {
            return CreateOptionsMenu?.Invoke(menu) ?? base.OnCreateOptionsMenu(menu);
        }

        public override bool OnCreatePanelMenu(int featureId, global::Android.Views.IMenu menu)
        {
            return CreatePanelMenu?.Invoke(featureId, menu) ?? base.OnCreatePanelMenu(featureId, menu);
        }

        /// <summary>
        /// featureId is forwarded as received. A null view from the handler falls back to
        /// base.OnCreatePanelView, so only a non-null view overrides the default.
        /// </summary>
        public override global::Android.Views.View OnCreatePanelView(int featureId)
        {
            return CreatePanelView?.Invoke(featureId) ?? base.OnCreatePanelView(featureId);
        }

        public override bool OnCreateThumbnail(global::Android.Graphics.Bitmap outBitmap, global::Android.Graphics.Canvas canvas)
        {
            return CreateThumbnail?.Invoke(outBitmap, canvas) ?? base.OnCreateThumbnail(outBitmap, canvas);
        }

        /// <summary>
        /// A handler can return its own view for the given element name and attributes; returning
        /// null hands creation to base.OnCreateView.
        /// </summary>
        public override global::Android.Views.View OnCreateView(string name, global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs)
        {
            return CreateView?.Invoke(name, context, attrs) ?? base.OnCreateView(name, context, attrs);
        }

        public override global::Android.Views.View OnCreateView(global::Android.Views.View parent, string name, global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs)
        {
            return CreateViewParent?.Invoke(parent, name, context, attrs) ?? base.OnCreateView(parent, name, context, attrs);
        }

        /// <summary>
        /// Destroy is raised before base.OnDestroy, reversing the order used by most overrides
        /// here. Handlers can release resources while the base class has not yet run its own
        /// destroy logic. If a handler throws here, base.OnDestroy is not reached.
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

        public override bool OnGenericMotionEvent(global::Android.Views.MotionEvent e)
        {
            return GenericMotionEvent?.Invoke(e) ?? base.OnGenericMotionEvent(e);
        }

        /// <summary>
        /// Example: a KeyDown handler that returns true for Keycode.Back and false otherwise makes
        /// every other key return false too, because a non-null result always skips base.OnKeyDown.
        /// The handler cannot get the default by calling OnKeyDown on the activity, since that
        /// re-enters this override and raises KeyDown again.
        /// </summary>
        public override bool OnKeyDown(global::Android.Views.Keycode keyCode, global::Android.Views.KeyEvent e)
        {
            return KeyDown?.Invoke(keyCode, e) ?? base.OnKeyDown(keyCode, e);
        }

        public override bool OnKeyLongPress(global::Android.Views.Keycode keyCode, global::Android.Views.KeyEvent e)
        {
            return KeyLongPress?.Invoke(keyCode, e) ?? base.OnKeyLongPress(keyCode, e);
        }

        public override bool OnKeyMultiple(global::Android.Views.Keycode keyCode, int repeatCount, global::Android.Views.KeyEvent e)
        {
            return KeyMultiple?.Invoke(keyCode, repeatCount, e) ?? base.OnKeyMultiple(keyCode, repeatCount, e);
        }

        public override bool OnKeyShortcut(global::Android.Views.Keycode keyCode, global::Android.Views.KeyEvent e)
        {
            return KeyShortcut?.Invoke(keyCode, e) ?? base.OnKeyShortcut(keyCode, e);
        }

        public override bool OnKeyUp(global::Android.Views.Keycode keyCode, global::Android.Views.KeyEvent e)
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
        /// Any result from a MenuItemSelected handler skips base.OnMenuItemSelected, which is the
        /// step that would otherwise pass the item on to OnOptionsItemSelected or
        /// OnContextItemSelected. Attaching a handler here can therefore stop the
        /// OptionsItemSelected and ContextItemSelected events from being raised.
        /// </summary>
        public override bool OnMenuItemSelected(int featureId, global::Android.Views.IMenuItem item)
        {
            return MenuItemSelected?.Invoke(featureId, item) ?? base.OnMenuItemSelected(featureId, item);
        }

        public override bool OnMenuOpened(int featureId, global::Android.Views.IMenu menu)
        {
            return MenuOpened?.Invoke(featureId, menu) ?? base.OnMenuOpened(featureId, menu);
        }

        public override void OnMultiWindowModeChanged(bool isInMultiWindowMode, global::Android.Content.Res.Configuration newConfig)
        {
            base.OnMultiWindowModeChanged(isInMultiWindowMode, newConfig);
            MultiWindowModeChanged?.Invoke(isInMultiWindowMode, newConfig);
        }

        /// <summary>
        /// Returning a value from a NavigateUp handler replaces the default up navigation, since
        /// base.OnNavigateUp is then never called.
        /// </summary>
        public override bool OnNavigateUp()
        {
            return NavigateUp?.Invoke() ?? base.OnNavigateUp();
        }

        public override bool OnNavigateUpFromChild(global::Android.App.Activity child)
        {
            return NavigateUpFromChild?.Invoke(child) ?? base.OnNavigateUpFromChild(child);
        }

        protected override void OnNewIntent(global::Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            NewIntent?.Invoke(intent);
        }

        public override bool OnOptionsItemSelected(global::Android.Views.IMenuItem item)
        {
            return OptionsItemSelected?.Invoke(item) ?? base.OnOptionsItemSelected(item);
        }

        public override void OnOptionsMenuClosed(global::Android.Views.IMenu menu)
        {
            base.OnOptionsMenuClosed(menu);
            OptionsMenuClosed?.Invoke(menu);
        }

        public override void OnPanelClosed(int featureId, global::Android.Views.IMenu menu)
        {
            base.OnPanelClosed(featureId, menu);
            PanelClosed?.Invoke(featureId, menu);
        }

        /// <summary>
        /// Pause is raised before base.OnPause, like Destroy and Stop, so handlers run before the
        /// base pause step. An exception from a handler means base.OnPause is not called.
        /// </summary>
        protected override void OnPause()
        {
            Pause?.Invoke();
            base.OnPause();
        }

        public override void OnPictureInPictureModeChanged(bool isInPictureInPictureMode, global::Android.Content.Res.Configuration newConfig)
        {
            base.OnPictureInPictureModeChanged(isInPictureInPictureMode, newConfig);
            PictureInPictureModeChanged?.Invoke(isInPictureInPictureMode, newConfig);
        }

        protected override void OnPostCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnPostCreate(savedInstanceState);
            PostCreate?.Invoke(savedInstanceState);
        }

        public override void OnPostCreate(global::Android.OS.Bundle savedInstanceState, global::Android.OS.PersistableBundle persistentState)
        {
            base.OnPostCreate(savedInstanceState, persistentState);
            PostCreatePersistent?.Invoke(savedInstanceState, persistentState);
        }

        /// <summary>
        /// PostResume fires after base.OnPostResume, and in the platform lifecycle after OnResume,
        /// so Resume handlers have already run by this point.
        /// </summary>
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

        public override bool OnPrepareOptionsMenu(global::Android.Views.IMenu menu)
        {
            // The handler's bool decides whether the options menu is shown; the base default is
            // not consulted once any handler is attached.
            return PrepareOptionsMenu?.Invoke(menu) ?? base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnPreparePanel(int featureId, global::Android.Views.View view, global::Android.Views.IMenu menu)
        {
            return PreparePanel?.Invoke(featureId, view, menu) ?? base.OnPreparePanel(featureId, view, menu);
        }

        public override void OnProvideAssistContent(global::Android.App.Assist.AssistContent outContent)
        {
            base.OnProvideAssistContent(outContent);
            ProvideAssistContent?.Invoke(outContent);
        }

        public override void OnProvideAssistData(global::Android.OS.Bundle data)
        {
            base.OnProvideAssistData(data);
            ProvideAssistData?.Invoke(data);
        }

        /// <summary>
        /// Base runs first, so anything it adds to data is already present when handlers append
        /// their own shortcut groups to the same list.
        /// </summary>
        public override void OnProvideKeyboardShortcuts(IList<global::Android.Views.KeyboardShortcutGroup> data, global::Android.Views.IMenu menu, int deviceId)
        {
            base.OnProvideKeyboardShortcuts(data, menu, deviceId);
            ProvideKeyboardShortcuts?.Invoke(data, menu, deviceId);
        }

        /// <summary>
        /// A null Uri from the handler defers to base.OnProvideReferrer.
        /// </summary>
        public override global::Android.Net.Uri OnProvideReferrer()
        {
            return ProvideReferrer?.Invoke() ?? base.OnProvideReferrer();
        }

        /// <summary>
        /// permissions and grantResults are parallel arrays forwarded as received: grantResults[i]
        /// is the outcome for permissions[i]. Handlers receive every requestCode and must filter by
        /// it themselves.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            RequestPermissionsResult?.Invoke(requestCode, permissions, grantResults);
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            Restart?.Invoke();
        }

        protected override void OnRestoreInstanceState(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);
            RestoreInstanceState?.Invoke(savedInstanceState);
        }

        public override void OnRestoreInstanceState(global::Android.OS.Bundle savedInstanceState, global::Android.OS.PersistableBundle persistentState)
        {
            base.OnRestoreInstanceState(savedInstanceState, persistentState);
            RestoreInstanceStatePersistent?.Invoke(savedInstanceState, persistentState);
        }

        protected override void OnResume()
        {
            base.OnResume();
            Resume?.Invoke();
        }

        /// <summary>
        /// A handler returning null cannot suppress the base value;
        /// base.OnRetainNonConfigurationInstance is used whenever the handler result is null.
        /// </summary>
        public override Java.Lang.Object OnRetainNonConfigurationInstance()
        {
            return RetainNonConfigurationInstance?.Invoke() ?? base.OnRetainNonConfigurationInstance();
        }

        /// <summary>
        /// base.OnSaveInstanceState runs first and fills outState with the base class's own saved
        /// state. SaveInstanceState handlers then add their entries to the same bundle, and those
        /// entries come back through the Create and RestoreInstanceState events.
        /// </summary>
        protected override void OnSaveInstanceState(global::Android.OS.Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            SaveInstanceState?.Invoke(outState);
        }

        public override void OnSaveInstanceState(global::Android.OS.Bundle outState, global::Android.OS.PersistableBundle outPersistentState)
        {
            base.OnSaveInstanceState(outState, outPersistentState);
            SaveInstanceStatePersistent?.Invoke(outState, outPersistentState);
        }

        public override bool OnSearchRequested()
        {
            return SearchRequested?.Invoke() ?? base.OnSearchRequested();
        }

        public override bool OnSearchRequested(global::Android.Views.SearchEvent searchEvent)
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
        /// Stop is raised before base.OnStop, matching Pause and Destroy; a throwing handler
        /// prevents base.OnStop from running.
        /// </summary>
        protected override void OnStop()
        {
            Stop?.Invoke();
            base.OnStop();
        }

        protected override void OnTitleChanged(Java.Lang.ICharSequence title, global::Android.Graphics.Color color)
        {
            base.OnTitleChanged(title, color);
            TitleChanged?.Invoke(title, color);
        }

        /// <summary>
        /// Returning a value from a TouchEvent handler replaces the base result, even when that
        /// value is false. A handler that wants the default must stay detached, because calling
        /// OnTouchEvent on the activity again would re-enter this override.
        /// </summary>
        public override bool OnTouchEvent(global::Android.Views.MotionEvent e)
        {
            return TouchEvent?.Invoke(e) ?? base.OnTouchEvent(e);
        }

        public override bool OnTrackballEvent(global::Android.Views.MotionEvent e)
        {
            return TrackballEvent?.Invoke(e) ?? base.OnTrackballEvent(e);
        }

        public override void OnTrimMemory(global::Android.Content.TrimMemory level)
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

        public override void OnWindowAttributesChanged(global::Android.Views.WindowManagerLayoutParams @params)
        {
            base.OnWindowAttributesChanged(@params);
            WindowAttributesChanged?.Invoke(@params);
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            WindowFocusChanged?.Invoke(hasFocus);
        }

        /// <summary>
        /// A handler can supply its own ActionMode for the callback; null lets
        /// base.OnWindowStartingActionMode start the default one.
        /// </summary>
        public override global::Android.Views.ActionMode OnWindowStartingActionMode(global::Android.Views.ActionMode.ICallback callback)
        {
            return WindowStartingActionMode?.Invoke(callback) ?? base.OnWindowStartingActionMode(callback);
        }

        public override global::Android.Views.ActionMode OnWindowStartingActionMode(global::Android.Views.ActionMode.ICallback callback, global::Android.Views.ActionModeType type)
        {
            return WindowStartingActionModeType?.Invoke(callback, type) ?? base.OnWindowStartingActionMode(callback, type);
        }

        /// <summary>
        /// Replaces, rather than adds to, every handler list on this activity with the current list
        /// on instance. It assigns each backing delegate field directly, which is allowed because
        /// instance is the same class. A field that is null on instance becomes null here, dropping
        /// handlers this activity had. Delegates are immutable, so later subscriptions on instance
        /// are not seen here, and the copied handlers keep the targets they were created with. A
        /// null instance throws NullReferenceException at the first read.
        /// </summary>
        protected void BindEvents(Activity instance)
        {
            ActionModeFinished = instance.ActionModeFinished;
            ActionModeStarted = instance.ActionModeStarted;
            ActivityReenter = instance.ActivityReenter;
            ActivityResult = instance.ActivityResult;
            ApplyThemeResource = instance.ApplyThemeResource;
            AttachFragment = instance.AttachFragment;
            AttachedToWindow = instance.AttachedToWindow;
            BackPressed = instance.BackPressed;
            ChildTitleChanged = instance.ChildTitleChanged;
            ConfigurationChanged = instance.ConfigurationChanged;
            ContentChanged = instance.ContentChanged;
            ContextItemSelected = instance.ContextItemSelected;
            ContextMenuClosed = instance.ContextMenuClosed;
            Create = instance.Create;
            CreatePersistent = instance.CreatePersistent;
            CreateContextMenu = instance.CreateContextMenu;
            CreateDescriptionFormatted = instance.CreateDescriptionFormatted;
            CreateNavigateUpTaskStack = instance.CreateNavigateUpTaskStack;
            CreateOptionsMenu = instance.CreateOptionsMenu;
            CreatePanelMenu = instance.CreatePanelMenu;
            CreatePanelView = instance.CreatePanelView;
            CreateThumbnail = instance.CreateThumbnail;
            CreateView = instance.CreateView;
            CreateViewParent = instance.CreateViewParent;
            Destroy = instance.Destroy;
            DetachedFromWindow = instance.DetachedFromWindow;
            EnterAnimationComplete = instance.EnterAnimationComplete;
            GenericMotionEvent = instance.GenericMotionEvent;
            KeyDown = instance.KeyDown;
            KeyLongPress = instance.KeyLongPress;
            KeyMultiple = instance.KeyMultiple;
            KeyShortcut = instance.KeyShortcut;
            KeyUp = instance.KeyUp;
            LocalVoiceInteractionStarted = instance.LocalVoiceInteractionStarted;
            LocalVoiceInteractionStopped = instance.LocalVoiceInteractionStopped;
            LowMemory = instance.LowMemory;
            MenuItemSelected = instance.MenuItemSelected;
            MenuOpened = instance.MenuOpened;
            MultiWindowModeChanged = instance.MultiWindowModeChanged;
            NavigateUp = instance.NavigateUp;
            NavigateUpFromChild = instance.NavigateUpFromChild;
            NewIntent = instance.NewIntent;
            OptionsItemSelected = instance.OptionsItemSelected;
            OptionsMenuClosed = instance.OptionsMenuClosed;
            PanelClosed = instance.PanelClosed;
            Pause = instance.Pause;
            PictureInPictureModeChanged = instance.PictureInPictureModeChanged;
            PostCreate = instance.PostCreate;
            PostCreatePersistent = instance.PostCreatePersistent;
            PostResume = instance.PostResume;
            PrepareNavigateUpTaskStack = instance.PrepareNavigateUpTaskStack;
            PrepareOptionsMenu = instance.PrepareOptionsMenu;
            PreparePanel = instance.PreparePanel;
            ProvideAssistContent = instance.ProvideAssistContent;
            ProvideAssistData = instance.ProvideAssistData;
            ProvideKeyboardShortcuts = instance.ProvideKeyboardShortcuts;
            ProvideReferrer = instance.ProvideReferrer;
            RequestPermissionsResult = instance.RequestPermissionsResult;
            Restart = instance.Restart;
            RestoreInstanceState = instance.RestoreInstanceState;
            RestoreInstanceStatePersistent = instance.RestoreInstanceStatePersistent;
            Resume = instance.Resume;
            RetainNonConfigurationInstance = instance.RetainNonConfigurationInstance;
            SaveInstanceState = instance.SaveInstanceState;
            SaveInstanceStatePersistent = instance.SaveInstanceStatePersistent;
            SearchRequested = instance.SearchRequested;
            SearchRequestedEvent = instance.SearchRequestedEvent;
            Start = instance.Start;
            StateNotSaved = instance.StateNotSaved;
            Stop = instance.Stop;
            TitleChanged = instance.TitleChanged;
            TouchEvent = instance.TouchEvent;
            TrackballEvent = instance.TrackballEvent;
            TrimMemory = instance.TrimMemory;
            UserInteraction = instance.UserInteraction;
            UserLeaveHint = instance.UserLeaveHint;
            WindowAttributesChanged = instance.WindowAttributesChanged;
            WindowFocusChanged = instance.WindowFocusChanged;
            WindowStartingActionMode = instance.WindowStartingActionMode;
            // Each event declared above has one assignment in this method, so a newly added event
            // needs its own line here; otherwise BindEvents leaves it untouched.
            WindowStartingActionModeType = instance.WindowStartingActionModeType;
        }
    }
}
