// Stand-in for the Android platform: AppCompatActivity, AppCompatDelegate (holds the content view, menu inflater, title, action bar), ActionBar.
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Java.Lang;

namespace Android.Support.V7.App
{
    public interface IAppCompatCallback : Android.Runtime.IJavaObject { }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(Android.Support.V7.Widget.Toolbar toolbar) { Toolbar = toolbar; }
        internal Android.Support.V7.Widget.Toolbar Toolbar { get; }
        string title;
        public string Title
        {
            get => title;
            set { title = value; if (Toolbar != null) Toolbar.Title = value; }
        }
    }

    public abstract class AppCompatDelegate : Java.Lang.Object
    {
        /// <summary>
        /// The callback argument is ignored.
        /// </summary>
        public static AppCompatDelegate Create(Android.App.Activity activity, IAppCompatCallback callback) => new Impl(activity);
        public abstract ActionBar SupportActionBar { get; }
        public abstract MenuInflater MenuInflater { get; }
        public abstract void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar);
        public abstract void InstallViewFactory();
        public abstract void OnCreate(Bundle savedInstanceState);
        public abstract void OnPostCreate(Bundle savedInstanceState);
        public abstract void OnConfigurationChanged(Configuration newConfig);
        public abstract void OnStart();
        public abstract void OnStop();
        public abstract void OnPostResume();
        public abstract void OnDestroy();
        public abstract void SetContentView(int resId);
        public abstract void SetContentView(Android.Views.View v);
        public abstract void SetContentView(Android.Views.View v, ViewGroup.LayoutParams lp);
        public abstract void AddContentView(Android.Views.View v, ViewGroup.LayoutParams lp);
        public abstract void SetTitle(ICharSequence title);
        public abstract void InvalidateOptionsMenu();
        public abstract Android.Views.View FindViewById(int id);

        sealed class Impl : AppCompatDelegate
        {
            readonly Android.App.Activity activity;
            ActionBar actionBar;
            MenuInflater menuInflater;
            ICharSequence title;
            internal Impl(Android.App.Activity activity) { this.activity = activity; }

            public override ActionBar SupportActionBar => actionBar ??= new ActionBar(null) { Title = (title ?? activity.TitleFormatted)?.ToString() };
            public override MenuInflater MenuInflater => menuInflater ??= new MenuInflater(activity);
            public override void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
            {
                actionBar = toolbar == null ? null : new ActionBar(toolbar) { Title = (title ?? activity.TitleFormatted)?.ToString() };
                menuInflater = null;
                InvalidateOptionsMenu();
            }
            /// <summary>
            /// These delegate hooks are empty: no view factory is installed and lifecycle and
            /// configuration calls do nothing, whereas AppCompat does work in each.
            /// </summary>
            public override void InstallViewFactory() { }
            public override void OnCreate(Bundle savedInstanceState) { }
            public override void OnPostCreate(Bundle savedInstanceState) { }
            public override void OnConfigurationChanged(Configuration newConfig) { }
            public override void OnStart() { }
            public override void OnStop() { }
            public override void OnPostResume() { }
            public override void OnDestroy() { }
            public override void SetContentView(int resId) { activity.Window.SetContentView(resId); activity.OnContentChanged(); }
            public override void SetContentView(Android.Views.View v) { activity.Window.SetContentView(v); activity.OnContentChanged(); }
            public override void SetContentView(Android.Views.View v, ViewGroup.LayoutParams lp) { activity.Window.SetContentView(v, lp); activity.OnContentChanged(); }
            public override void AddContentView(Android.Views.View v, ViewGroup.LayoutParams lp) { activity.Window.AddContentView(v, lp); activity.OnContentChanged(); }
            public override void SetTitle(ICharSequence title) { this.title = title; if (actionBar != null) actionBar.Title = title?.ToString(); }
            /// <summary>
            /// Does nothing, so the options menu is never rebuilt.
            /// </summary>
            public override void InvalidateOptionsMenu() { }
            public override Android.Views.View FindViewById(int id) => activity.Window.FindViewById(id);
        }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity, IAppCompatCallback
    {
        AppCompatDelegate @delegate;
        public AppCompatActivity() { }

        public AppCompatDelegate Delegate => @delegate ??= AppCompatDelegate.Create(this, this);
        public override void SetContentView(Android.Views.View view) => Delegate.SetContentView(view);
        public override void SetContentView(Android.Views.View view, ViewGroup.LayoutParams @params) => Delegate.SetContentView(view, @params);
        public override Android.Views.View FindViewById(int id) => Delegate.FindViewById(id);

        protected override void OnCreate(Bundle savedInstanceState) { Delegate.InstallViewFactory(); Delegate.OnCreate(savedInstanceState); base.OnCreate(savedInstanceState); }
        protected override void OnPostCreate(Bundle savedInstanceState) { base.OnPostCreate(savedInstanceState); Delegate.OnPostCreate(savedInstanceState); }
        protected override void OnStart() { base.OnStart(); Delegate.OnStart(); }
        protected override void OnPostResume() { base.OnPostResume(); Delegate.OnPostResume(); }
        protected override void OnStop() { base.OnStop(); Delegate.OnStop(); }
        protected override void OnDestroy() { base.OnDestroy(); Delegate.OnDestroy(); }
        protected override void OnTitleChanged(ICharSequence title, Android.Graphics.Color color) { base.OnTitleChanged(title, color); Delegate.SetTitle(title); }
        public override void OnConfigurationChanged(Configuration newConfig) { base.OnConfigurationChanged(newConfig); Delegate.OnConfigurationChanged(newConfig); }

        /// <summary>
        /// Always false here; AppCompat navigates to the parent activity and returns true when one
        /// is declared.
        /// </summary>
        public virtual bool OnSupportNavigateUp() => false;
        public virtual void OnCreateSupportNavigateUpTaskStack(Android.Support.V4.App.TaskStackBuilder builder) { }
        public virtual void OnPrepareSupportNavigateUpTaskStack(Android.Support.V4.App.TaskStackBuilder builder) { }
        public virtual void OnSupportActionModeFinished(Android.Support.V7.View.ActionMode mode) { }
        public virtual void OnSupportActionModeStarted(Android.Support.V7.View.ActionMode mode) { }
        public virtual Android.Support.V7.View.ActionMode OnWindowStartingSupportActionMode(Android.Support.V7.View.ActionMode.ICallback callback) => null;
    }
}
