using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Universal.Android.App;
using Universal.Android.Extensions;
using Xunit;

namespace Universal.Android.Tests
{
    public class AppTests
    {
        public class PageController : ViewController
        {
            public int Added, Removed;
            public override View OnCreateView() => new LinearLayout(Context);
            public override void OnViewAdded() => Added++;
            public override void OnViewRemoved() => Removed++;
        }

        public class OtherController : PageController { }

        public class StartPage : PageController { }

        public class PagesActivity : SinglePageActivity
        {
            public bool BackPressed;
            protected override IViewController CreateInitialViewController() => new StartPage();
            public override void OnBackPressed() => BackPressed = true;
        }

        [Fact]
        public void J5_SinglePageActivity_NavigatesControllerStack()
        {
            var activity = Host.Start<PagesActivity>();
            var start = Assert.IsType<StartPage>(activity.ActiveViewController);
            Assert.Same(start.View, ((ViewGroup)activity.GetContentView()).GetChildAt(0));

            var second = new PageController();
            activity.SetActiveViewController(second);
            activity.SetActiveViewController<OtherController>();
            Assert.Equal(3, activity.NavigationStack.Count);
            Assert.Same(activity, activity.ActiveViewController.View.Context);

            activity.NavigateBackTo(start);
            Assert.Same(start, activity.ActiveViewController);
            Assert.Equal(2, start.Added);
            Assert.Single(activity.NavigationStack);

            activity.NavigateBackToOrDefault<OtherController>();
            Assert.IsType<OtherController>(activity.ActiveViewController);
            activity.NavigateBack();
            Assert.Same(start, activity.ActiveViewController);
            activity.NavigateBack();
            Assert.True(activity.BackPressed);
            Assert.Null(activity.ActiveViewController);
        }
    }
}
