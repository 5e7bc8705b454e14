/*
 * Runs a small scripted session. Main starts MainActivity, whose single page is a
 * QuestionViewController showing a yes/no BooleanView and a day picker. It then clicks two buttons
 * found by resource id and prints the resulting answer value and the picker's title text.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Universal.Android.App;
using Universal.Android.Widget;
using Resource = Universal.Android.Resource;

namespace Example
{
    /// <summary>
    /// An app's activity: one page whose initial controller shows a yes/no question and a day picker.
    /// </summary>
    public class MainActivity : SinglePageActivity
    {
        protected override IViewController CreateInitialViewController() => new QuestionViewController();
    }

    public class QuestionViewController : ViewController
    {
        public BooleanView Answer { get; private set; }
        public DateArrowPickerView Day { get; private set; }

        public override View OnCreateView()
        {
            var layout = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            layout.AddView(Answer = new BooleanView(Context) { Text = "Ready to ship?" });
            // Projection turns the date into the picker's title; in an English culture, 13
            // December 2026 shows as "Sunday 13 December 2026".
            layout.AddView(Day = new DateArrowPickerView(Context) { Date = new DateTime(2026, 12, 13), Projection = date => date.ToString("dddd d MMMM yyyy") });
            return layout;
        }
    }

    /// <summary>
    /// Plays the host (Android) on the stand-in: starts the activity, then taps as a user would.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var context = Application.Context;
            context.StartActivity(new Intent(context, typeof(MainActivity)));
            var activity = (MainActivity)Application.CurrentActivity;

            activity.FindViewById<ImageButton>(Resource.Id.ImageButtonYes).PerformClick();
            activity.FindViewById<ImageButton>(Resource.Id.ButtonNext).PerformClick();

            var controller = (QuestionViewController)activity.ActiveViewController;
            Console.WriteLine($"BooleanView.Value: {controller.Answer.Value}");
            Console.WriteLine($"DateArrowPickerView title: {activity.FindViewById<TextView>(Resource.Id.TextViewTitle).Text}");
        }
    }
}
