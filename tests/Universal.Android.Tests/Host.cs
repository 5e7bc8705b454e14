using System.Linq;
using Android.App;
using Android.Content;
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
    }
}
