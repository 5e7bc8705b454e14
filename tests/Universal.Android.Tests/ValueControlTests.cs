using System;
using Android.Widget;
using Universal.Android.Widget;
using Xunit;

namespace Universal.Android.Tests
{
    public class ValueControlTests
    {
        [Fact]
        public void J12_BooleanView_TapsCycleValue()
        {
            var activity = Host.Start<global::Android.App.Activity>();
            var view = new BooleanView(activity);
            activity.SetContentView(view);
            var yes = view.FindViewById<ImageButton>(Resource.Id.ImageButtonYes);
            var no = view.FindViewById<ImageButton>(Resource.Id.ImageButtonNo);
            var changes = 0;
            view.ValueChanged += (s, e) => changes++;

            yes.PerformClick();
            Assert.True(view.Value);
            yes.PerformClick();
            Assert.Null(view.Value);
            no.PerformClick();
            Assert.False(view.Value);
            yes.PerformClick();
            Assert.True(view.Value);
            Assert.Equal(4, changes);
        }
    }
}
