/*
 * Adds AppCompat features, such as the support action bar, a toolbar and the AppCompat menu
 * inflater, to a PreferenceActivity. It does this by sending lifecycle and content-view calls to a
 * single AppCompatDelegate that is created lazily. The delegate's OnCreate work runs before
 * base.OnCreate. The post-create, post-resume, configuration, stop and destroy calls go to the
 * delegate after the base class has handled them.
 */
namespace Universal.Android.App
{
    using global::Android.Content.Res;
    using global::Android.Graphics;
    using global::Android.Preferences;
    using global::Android.Support.V7.App;
    using global::Android.Support.V7.Widget;
    using global::Android.Views;

    using Java.Lang;

    using ActionBar = global::Android.Support.V7.App.ActionBar;

    public class AppCompatPreferenceActivity : PreferenceActivity
    {
        /// <summary>
        /// Stays null until the AppCompatDelegate property is first read, then holds the delegate
        /// for the rest of the activity's life.
        /// </summary>
        private AppCompatDelegate mAppCompatDelegate;

        private AppCompatDelegate AppCompatDelegate
        {
            get
            {
                if (mAppCompatDelegate == null)
                {
                    // Created once and then reused, so every forwarded call reaches the same
                    // delegate. The null argument means no AppCompat callback is given.
                    mAppCompatDelegate = AppCompatDelegate.Create(this, null);
                }

                return mAppCompatDelegate;
            }
        }

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            // Both delegate calls come before base.OnCreate, so the view factory is already
            // installed when anything is inflated.
            this.AppCompatDelegate.InstallViewFactory();
            this.AppCompatDelegate.OnCreate(savedInstanceState);

            base.OnCreate(savedInstanceState);
        }

        protected override void OnPostCreate(global::Android.OS.Bundle savedInstanceState)
        {
            // Here the base class runs first, and the delegate finishes its setup afterwards.
            base.OnPostCreate(savedInstanceState);

            this.AppCompatDelegate.OnPostCreate(savedInstanceState);
        }

        public override MenuInflater MenuInflater
        {
            get
            {
                // Menus are inflated by the delegate's inflater rather than the base activity's.
                return this.AppCompatDelegate.MenuInflater;
            }
        }

        public override void SetContentView(int layoutResID)
        {
            // Every content-view overload skips the base implementation, so the delegate alone
            // places the content.
            this.AppCompatDelegate.SetContentView(layoutResID);
        }

        public override void SetContentView(View view)
        {
            this.AppCompatDelegate.SetContentView(view);
        }

        public override void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            this.AppCompatDelegate.SetContentView(view, @params);
        }

        public override void AddContentView(View view, ViewGroup.LayoutParams @params)
        {
            this.AppCompatDelegate.AddContentView(view, @params);
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            AppCompatDelegate.OnPostResume();
        }

        protected override void OnTitleChanged(ICharSequence title, Color color)
        {
            base.OnTitleChanged(title, color);
            // Passes the title on to the delegate so that the support action bar shows the same
            // text.
            this.AppCompatDelegate.SetTitle(title);
        }

        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            this.AppCompatDelegate.OnConfigurationChanged(newConfig);
        }

        protected override void OnStop()
        {
            base.OnStop();
            AppCompatDelegate.OnStop();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            AppCompatDelegate.OnDestroy();
        }

        public override void InvalidateOptionsMenu()
        {
            // Only the delegate is told to rebuild the options menu; the base method is never
            // called.
            this.AppCompatDelegate.InvalidateOptionsMenu();
        }

        public virtual ActionBar SupportActionBar
        {
            get
            {
                return this.AppCompatDelegate.SupportActionBar;
            }
        }

        public virtual void SetSupportActionBar(Toolbar toolbar)
        {
            // The toolbar becomes the support action bar and is then available through
            // SupportActionBar.
            this.AppCompatDelegate.SetSupportActionBar(toolbar);
        }
    }
}
