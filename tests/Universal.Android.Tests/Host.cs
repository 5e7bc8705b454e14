using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Universal.Android.Tests
{
    /// <summary>
    /// Plays the host: starts activities on the Android stand-in as the system would.
    /// </summary>
    public static class Host
    {
        public static T Start<T>(Intent intent = null) where T : Activity
        {
            Application.Reset();
            return Launch<T>(intent);
        }

        public static T Launch<T>(Intent intent = null) where T : Activity
        {
            var context = Application.Context;
            context.StartActivity(intent ?? new Intent(context, typeof(T)));
            return Application.Activities.OfType<T>().Last();
        }

        // A finger tap on the middle of the view, sent through its window: a view that measures 0x0 cannot be hit.
        public static void Tap(View view)
        {
            var at = new int[2];
            view.GetLocationInWindow(at);
            foreach (var action in new[] { MotionEventActions.Down, MotionEventActions.Up })
            {
                view.RootView.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, at[0] + view.Width / 2f, at[1] + view.Height / 2f, MetaKeyStates.None));
            }
        }
    }
}
