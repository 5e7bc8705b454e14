/*
 * Base class for controllers that build and own one Android view outside an activity or fragment.
 * The host calls OnSetContext, then the interface's OnCreateView, which stores the subclass-built
 * view in View and then calls OnViewCreated. The add, remove and destroy hooks do nothing unless a
 * subclass overrides them. Context-derived properties and helpers pass straight through to the
 * stored Context.
 */
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using System;
using Android.Widget;
using Universal.Android.Extensions;


namespace Universal.Android.App
{
    public abstract class ViewController : IViewController
    {
        #region View

        /// <summary>
        /// A subclass builds and returns its view here; this overload returns a View, unlike the
        /// interface's void OnCreateView, and the host is expected to reach it through the
        /// interface method.
        /// </summary>
        public abstract View OnCreateView();

        #endregion

        #region Android.Content.Context

        public virtual Context Context { get; protected set; }

        /// <summary>
        /// Context-based members read Context on every access, so they need OnSetContext to have
        /// been called first.
        /// </summary>
        public ApplicationInfo ApplicationInfo => Context.ApplicationInfo;

        public AssetManager Assets => Context.Assets;

        public ContentResolver ContentResolver => Context.ContentResolver;

        public string PackageName => Context.PackageName;

        public Resources Resources => Context.Resources;

        public Resources.Theme Theme => Context.Theme;


        #endregion

        public virtual View View { get; protected set; }


        #region Constructors

        public ViewController() { }

        public ViewController(Context context)
        {
            // Calls the virtual OnSetContext, so a subclass override runs before that subclass's
            // own constructor body and cannot rely on its own fields being set yet.
            OnSetContext(context);
        }

        #endregion

        #region Methods

        /// <summary>
        /// These lookups return null until the view has been created, because View is still null
        /// before then.
        /// </summary>
        public virtual View FindViewById(int id) => View?.FindViewById(id);

        public virtual T FindViewById<T>(int id) where T : View
            => View?.FindViewById<T>(id);


        public virtual T FindViewByType<T>() where T : View
            => View?.FindViewByType<T>();

        public virtual View FindViewWithTag(Java.Lang.Object tag) => View?.FindViewWithTag(tag);

        public Permission CheckSelfPermission(string permission) => Context.CheckSelfPermission(permission);

        public virtual void OnSetContext(Context context) => Context = context;

        void IViewController.OnCreateView()
        {
            // View is assigned before OnViewCreated runs, so overrides of OnViewCreated can
            // already use View and the FindView helpers.
            View = OnCreateView();
            OnViewCreated();
        }

        public virtual void OnViewCreated() { }

        public virtual void OnViewAdded() { }

        public virtual void OnViewRemoved() { }

        public virtual void OnDestroyView() { }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Context.GetSharedPreferences(name, mode);

        public virtual Java.Lang.Object GetSystemService(Java.Lang.Class serviceClass) => Context.GetSystemService(serviceClass);

        public virtual Java.Lang.Object GetSystemService(string name) => Context.GetSystemService(name);

        #endregion
    }
}
