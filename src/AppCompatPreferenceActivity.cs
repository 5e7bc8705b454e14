/*
 * Makes a classic preferences screen work with the support library's action bar, theming and view
 * inflation by forwarding to one lazily created AppCompatDelegate. Content views, the menu
 * inflater, the options menu, the title and the support action bar are handed to the delegate
 * without running the base versions. Lifecycle callbacks forward to both. OnCreate sets up the
 * delegate before the base runs; the other callbacks run the base first and then notify the
 * delegate.
 */
namespace Universal.Android
{
   using global::Android.OS;
   using global::Android.Preferences;
   using global::Android.Support.V7.App;
   using global::Android.Support.V7.Widget;
   using global::Android.Views;

   /// <summary>
   /// <see cref="PreferenceActivity"/> compatible with <see cref="AppCompatActivity"/>. Use it when the 
   /// <a href="https://developer.android.com/reference/android/support/v7/app/AppCompatActivity.html">AppCompat</a> library 
   /// is used in your app.
   /// 
   /// All content views, the menu inflater, the title and the support action bar are routed through an <see cref="AppCompatDelegate"/>.
   /// </summary>
   public class AppCompatPreferenceActivity : PreferenceActivity
   {
      #region Properties

      /// <summary>
      /// Gets the app compat delegate.
      /// </summary>
      private AppCompatDelegate AppCompatDelegate
      {
         get
         {
            // Created on first access and reused afterwards, so every forwarded call reaches the
            // same delegate instance.
            if (mAppCompatDelegate == null)
               mAppCompatDelegate = AppCompatDelegate.Create(this, null);
            return mAppCompatDelegate;
         }
      }

      #endregion

      #region Instance variables

      /// <summary>
      /// Stays null until the property is first read; go through the property rather than reading
      /// this field.
      /// </summary>
      private AppCompatDelegate mAppCompatDelegate = null;

      #endregion

      #region Methods

      protected override void OnCreate(Bundle savedInstanceState)
      {
         // The view factory is installed before base.OnCreate so that views inflated from then on
         // use the support library's widgets; installing it later could miss earlier inflation.
         AppCompatDelegate.InstallViewFactory();
         AppCompatDelegate.OnCreate(savedInstanceState);
         base.OnCreate(savedInstanceState);
      }

      protected override void OnPostCreate(Bundle savedInstanceState)
      {
         base.OnPostCreate(savedInstanceState);
         AppCompatDelegate.OnPostCreate(savedInstanceState);
      }

      public override MenuInflater MenuInflater => AppCompatDelegate.MenuInflater;

      /// <summary>
      /// The base is not called, so the layout is placed in the delegate's content area; mixing in
      /// base content calls would bypass that.
      /// </summary>
      public override void SetContentView(int layoutResID)
      {
         AppCompatDelegate.SetContentView(layoutResID);
      }

      public override void SetContentView(View view)
      {
         AppCompatDelegate.SetContentView(view);
      }

      public override void SetContentView(View view,
         ViewGroup.LayoutParams @params)
      {
         AppCompatDelegate.SetContentView(view, @params);
      }

      public override void AddContentView(View view,
         ViewGroup.LayoutParams @params)
      {
         AppCompatDelegate.AddContentView(view, @params);
      }

      protected override void OnPostResume()
      {
         base.OnPostResume();
         AppCompatDelegate.OnPostResume();
      }

      protected override void OnTitleChanged(Java.Lang.ICharSequence title, global::Android.Graphics.Color color)
      {
         base.OnTitleChanged(title, color);
         // Only the title text is forwarded; the color argument is not passed to the delegate.
         AppCompatDelegate.SetTitle(title);
      }

      public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
      {
         base.OnConfigurationChanged(newConfig);
         AppCompatDelegate.OnConfigurationChanged(newConfig);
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
         // The base is skipped, so the support library alone rebuilds the options menu.
         AppCompatDelegate.InvalidateOptionsMenu();
      }

      public virtual ActionBar SupportActionBar => AppCompatDelegate.SupportActionBar;

      public virtual void SetSupportActionBar(Toolbar toolbar)
      {
         AppCompatDelegate.SetSupportActionBar(toolbar);
      }

      #endregion
   }//AppCompatPreferenceActivity

}//Universal.Android
