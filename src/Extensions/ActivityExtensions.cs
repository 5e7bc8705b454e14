namespace Universal.Android.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Android.Animation;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.Runtime;
    using global::Android.Views;
    using global::Android.Widget;

    using Universal.Android.Animation;
    using Universal.Android.Widget;

    /// <summary>
    /// Activity helpers that add a loading overlay or a signature pad straight to the window
    /// manager, and find views. Overlay views are tracked per Activity in a static map, so an entry
    /// holds its Activity until the overlay is hidden.
    /// </summary>
    public static class ActivityExtensions
    {
        /// <summary>
        /// A Map containing screens by Activity
        /// </summary>
        private static Dictionary<Activity, View> mActivityLoadingScreenMap = new Dictionary<Activity, View>();

        /// <summary>
        /// Finish and kill an Activity.
        /// </summary>
        /// <param name="Activity">Activity to finish</param>
        public static void FinishAndKill(this Activity Activity)
        {
            // FinishAffinity closes this activity and the ones below it in the task that share its
            // affinity. The process is then killed, so nothing after this call runs.
            Activity.FinishAffinity();
            global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
        }

        /// <summary>
        /// Hide the loading overlay if it is shown
        /// </summary>
        /// <param name="Activity">Activity to hide loading overlay from</param>
        public static void HideLoadingOverlay(this Activity Activity)
        {
            // Does nothing when no overlay is recorded for this Activity.
            if (mActivityLoadingScreenMap.ContainsKey(Activity))
            {
                View loadingOverlayView = mActivityLoadingScreenMap[Activity];

                // are we showing it? get a pointer to it..
                IWindowManager windowManager = Activity.GetSystemService(global::Android.Content.Context.WindowService).JavaCast<IWindowManager>();

                // The view leaves the window only after the 200 ms fade to alpha 0 ends. Any
                // exception from RemoveView is discarded, so the animation callback never throws.
                var listener = new AnimatorListenerAdapterProxy();
                listener.AnimationEnd += (Animator animation) =>
                {
                    loadingOverlayView.Visibility = global::Android.Views.ViewStates.Gone;

                    try
                    {
                        windowManager.RemoveView(loadingOverlayView);
                    }
                    catch { }
                };
                loadingOverlayView.Animate().SetDuration(200).Alpha(0).SetListener(listener);

                // remove it from the map
                mActivityLoadingScreenMap.Remove(Activity);
            }
        }

        /// <summary>
        /// Find the first view of given type in Activity
        /// </summary>
        /// <typeparam name="T">View type</typeparam>
        /// <param name="Activity">Activity to use</param>
        /// <returns>Typed instance or null</returns>
        public static T FindViewByType<T>(this Activity Activity) where T : View
        {
            return GetContentView(Activity).FindViewByType<T>();
        }

        /// <summary>
        /// Convenience function to get the Content view for the Activity
        /// </summary>
        /// <param name="Activity">Activity to use</param>
        /// <returns>Our ContentView parent</returns>
        public static View GetContentView(this Activity Activity)
        {
            return Activity.FindViewById(global::Android.Resource.Id.Content);
        }

        /// <summary>
        /// Check if Activity is showing a loading overlay
        /// </summary>
        /// <param name="Activity">Activity to check on</param>
        /// <returns>True if loading overlay is shown</returns>
        public static bool IsShowingLoadingOverlay(this Activity Activity)
        {
            return mActivityLoadingScreenMap.ContainsKey(Activity);
        }

        /// <summary>
        /// Show loading overlay
        /// </summary>
        /// <param name="Activity">Activity to show loading overlay on</param>
        public static void ShowLoadingOverlay(this Activity Activity)
        {
            // hide an overlay this Activity already shows, so none is left in the window
            Activity.HideLoadingOverlay();

            // create loading overlay view
            LayoutInflater layoutInflater = LayoutInflater.From(Activity);
            // Inflated against the content view only to get its layout params. attachToRoot is
            // false because the view goes into the window manager, not the content hierarchy.
            global::Android.Views.View loadingOverlayView = layoutInflater.Inflate(Resource.Layout.loading_overlay, Activity.FindViewById<ViewGroup>(global::Android.Resource.Id.Content), false);

            // add to map for removal page
            mActivityLoadingScreenMap.Add(Activity, loadingOverlayView);

            // add it
            IWindowManager windowManager = Activity.GetSystemService(global::Android.Content.Context.WindowService).JavaCast<IWindowManager>();
            // -1, -1 are MatchParent for width and height. NotFocusable keeps key input with the
            // activity window, and Translucent lets the 0.4 alpha dim the content beneath.
            WindowManagerLayoutParams windowManagerLayoutParams = new WindowManagerLayoutParams(-1, -1, WindowManagerTypes.FirstSubWindow, WindowManagerFlags.NotFocusable, Format.Translucent);
            windowManager.AddView(loadingOverlayView, windowManagerLayoutParams);

            // Fades in to alpha 0.4 over 200 ms and ends Visible.
            var listener = new AnimatorListenerAdapterProxy();
            listener.AnimationEnd += (Animator animation) =>
            {
                loadingOverlayView.Visibility = global::Android.Views.ViewStates.Visible;
            };

            // animate it in
            loadingOverlayView.Animate().SetDuration(200).Alpha(.4f).SetListener(listener);
        }

        /// <summary>
        /// Show SignaturePad in Activity. This function is meant as a quick-and-dirty easy way to show a SignaturePad. For a more flexible implementation,
        /// users should take on adding the view themselves.
        /// </summary>
        /// <param name="Activity">Activity to use</param>
        /// <returns>The signature pad view that can be customized further</returns>
        public static SignaturePad ShowSignaturePad(this Activity Activity)
        {
            // Each call adds a new pad. It leaves the window only when SignatureAccepted or
            // SignatureCancelled is raised. Flags are 0 here, unlike the overlay, so the pad can
            // take focus.
            SignaturePad signaturePadView = new SignaturePad(Activity);

            IWindowManager windowManager = Activity.GetSystemService(global::Android.Content.Context.WindowService).JavaCast<IWindowManager>();
            WindowManagerLayoutParams windowManagerLayoutParams = new WindowManagerLayoutParams(-1, -1, WindowManagerTypes.FirstSubWindow, 0, Format.Translucent);

            windowManager.AddView(signaturePadView, windowManagerLayoutParams);

            signaturePadView.SignatureAccepted += (object sender, SignaturePad.SignatureAcceptedEventArgs eventArgs) =>
            {
                // remove
                windowManager.RemoveView(signaturePadView);
            };

            signaturePadView.SignatureCancelled += (object sender, EventArgs eventArgs) =>
            {
                // remove
                windowManager.RemoveView(signaturePadView);
            };

            return signaturePadView;
        }
    }
}
