/*
 * Tests the Android value controls by starting an activity through Host, building a control in
 * code or inflating it from a layout, then clicking its buttons or setting Value. Each test checks
 * the resulting value, how often ValueChanged or ChildValueChanged fires, which drawable each
 * button shows and whether expanded content is visible. Show, Shown, Cycle and Expansion hold the
 * checks that several tests share. Each test starts its own activity, so no view or handler
 * carries over from one test to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Universal.Android.Widget;
using Universal.Common.Forms;
using Xunit;

namespace Universal.Android.Tests.Layouts
{
    // The test app's own resources, found by id like an app's generated Resource class.
    public static class Resource
    {
        /// <summary>
        /// Constant layout ids for LayoutInflater; the inflation test expects value_controls to
        /// produce a ControlGroup whose first three children are a BooleanView, an
        /// ExpandableTrileanView and a TextExpandableRadioCheckView.
        /// </summary>
        public static class Layout { public const int value_controls = 0x7f3f0001, list_row = 0x7f3f0002; }
    }
}

namespace Universal.Android.Tests
{
    public class ValueControlTests
    {
        /// <summary>
        /// Short aliases so the tap lists passed to Cycle read as (button, expected value) pairs.
        /// </summary>
        const int Yes = Resource.Id.ImageButtonYes, No = Resource.Id.ImageButtonNo, NA = Resource.Id.ImageButtonNA, Expand = Resource.Id.ImageButtonExpand;

        /// <summary>
        /// For each round button, the ToString text of the value it stands for and its selected and
        /// unselected drawables; Cycle compares value?.ToString() with means, so true gives "True"
        /// and selects Yes, Trilean.Indeterminate selects NA, and null matches none, so every
        /// button must show its off drawable.
        /// </summary>
        static readonly (int id, string means, int on, int off)[] Buttons =
        {
            (Yes, "True", Resource.Drawable.round_button_yes_selected, Resource.Drawable.round_button_yes),
            (No, "False", Resource.Drawable.round_button_no_selected, Resource.Drawable.round_button_no),
            (NA, "Indeterminate", Resource.Drawable.round_button_na_selected, Resource.Drawable.round_button_na),
        };

        /// <summary>
        /// Creates the control through its single Context constructor, so any type passed here
        /// needs one or Activator throws; setting it as the content view puts it in a real
        /// hierarchy, so FindViewById and PerformClick work.
        /// </summary>
        static View Show(Type type)
        {
            var activity = Host.Start<Activity>();
            var view = (View)Activator.CreateInstance(type, activity);
            activity.SetContentView(view);
            return view;
        }

        static T Show<T>() where T : View => (T)Show(typeof(T));

        /// <summary>
        /// Reads the resource id behind an image button's drawable; this throws
        /// InvalidCastException if the view is not an ImageView or its drawable is not a
        /// ResourceDrawable.
        /// </summary>
        static int Shown(View image) => ((ResourceDrawable)((ImageView)image).Drawable).ResourceId;

        // Taps each button in turn; the value follows, each round button shows its selected drawable exactly
        // when it stands for the value, and ValueChanged comes once per tap.
        static void Cycle(View view, params (int button, object value)[] taps)
        {
            var holder = (IValueHolder)view;
            var changes = 0;
            // The handler is attached before the first tap, so the final count covers every tap.
            holder.ValueChanged += (s, e) => changes++;
            foreach (var (button, value) in taps)
            {
                view.FindViewById(button).PerformClick();
                Assert.Equal(value, holder.Value);
                // Buttons a control lacks give null from FindViewById and are skipped, as are
                // drawables that are not ResourceDrawable, so one table serves check, boolean and
                // trilean controls.
                foreach (var (id, means, on, off) in Buttons)
                    if (view.FindViewById<ImageView>(id)?.Drawable is ResourceDrawable d)
                        Assert.Equal(value?.ToString() == means ? on : off, d.ResourceId);
            }
            // One event per tap also proves that no tap left the value unchanged, because an
            // unchanged value raises nothing.
            Assert.Equal(taps.Length, changes);
        }

        [Fact]
        public void J10_ControlGroup_RaisesChildValueChanged()
        {
            var activity = Host.Start<Activity>();
            var group = new ControlGroup(activity);
            activity.SetContentView(group);
            var boolean = new BooleanView(activity);
            var check = new CheckView(activity);
            var trilean = new TrileanView(activity);
            var expandable = new ExpandableCheckView(activity);
            var radio = new TextExpandableRadioTrileanView(activity);
            // The Android TextView is named in full because the Universal TextView<T> would
            // otherwise be picked.
            var plain = new global::Android.Widget.TextView(activity);
            // The children go in through five different AddView overloads, so the group must see
            // each one however it is added.
            group.AddView(boolean);
            group.AddView(check, 0);
            group.AddView(trilean, 0, new LinearLayout.LayoutParams(-1, -2));
            group.AddView(expandable, -1, -2);
            group.AddView(radio, new LinearLayout.LayoutParams(-1, -2));
            group.AddView(plain);
            var seen = new List<View>();
            // The sender must be the group itself, and ChildView is the control whose value
            // changed.
            group.ChildValueChanged += (s, e) => { Assert.Same(group, s); seen.Add(e.ChildView); };

            boolean.Value = true;
            check.Value = true;
            trilean.Value = Trilean.False;
            expandable.Value = true;
            radio.Value = Trilean.True;
            plain.Text = "x";
            // The order follows the order of the assignments, not the order of the children: check
            // sits at index 0 yet comes second, and the plain TextView raises nothing.
            Assert.Equal(new View[] { boolean, check, trilean, expandable, radio }, seen);
            // Six children confirm that each overload really added its view.
            Assert.Equal(6, group.ChildCount);
        }

        [Fact]
        public void J11_TextView_ShowsValueThroughProjection()
        {
            var activity = Host.Start<Activity>();
            var view = new TextView<int?>(activity) { Value = 7 };
            Assert.Equal("7", view.Text);
            view.Projection = x => x + " kg";
            Assert.Equal("7 kg", view.Text);
            // With the " kg" projection, null + " kg" would give " kg", so empty text shows that a
            // null value skips the projection.
            view.Value = null;
            Assert.Equal("", view.Text);

            // s.ToUpper() would throw on null, so empty text before any value shows the projection
            // is not run on the default value.
            var first = new TextView<string>(activity) { Projection = s => s.ToUpper() };
            Assert.Equal("", first.Text);
            first.Value = "ok";
            Assert.Equal("OK", first.Text);
        }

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

            // Yes from null gives true, Yes again clears to null, No gives false, and Yes from
            // false gives true again: four changes in all.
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

        [Fact]
        public void J13_CheckView_TapsToggleValue() => Cycle(Show<CheckView>(), (Yes, true), (Yes, false));

        [Fact]
        public void J14_TrileanView_TapsCycleValue() =>
            Cycle(Show<TrileanView>(), (Yes, Trilean.True), (NA, Trilean.Indeterminate), (NA, null), (No, Trilean.False));

        [Fact]
        public void J15_ExpandableBooleanView_TapsCycleValue() =>
            Cycle(Show<ExpandableBooleanView>(), (No, false), (Yes, true), (Yes, null));

        [Fact]
        public void J16_ExpandableCheckView_TapsToggleValue() => Cycle(Show<ExpandableCheckView>(), (Yes, true), (Yes, false));

        [Fact]
        public void J17_ExpandableTrileanView_TapsCycleValue() =>
            Cycle(Show<ExpandableTrileanView>(), (No, Trilean.False), (Yes, Trilean.True), (NA, Trilean.Indeterminate), (NA, null));

        // Text and expansion of the text expandable radio views (built in code, so no expanded text at first).
        static void Expansion(ExpandableControlGroup view, Action<string> setExpandedText)
        {
            // A view built in code starts with no expanded text, so it is not expandable and its
            // expand button is Gone.
            var more = view.LinearLayoutExpandedContent;
            Assert.False(view.Expandable);
            Assert.Equal(ViewStates.Gone, view.ImageButtonExpand.Visibility);
            setExpandedText("More");
            Assert.True(view.Expandable);
            Assert.Equal(ViewStates.Visible, view.ImageButtonExpand.Visibility);
            Assert.Equal("More", ((global::Android.Widget.TextView)more.GetChildAt(0)).Text);

            // Tapping the content row opens the panel; the expand button closes it, and its icon
            // swaps between expand_less and expand_more.
            view.LinearLayoutContent.PerformClick();
            Assert.True(view.IsExpanded);
            Assert.Equal(ViewStates.Visible, more.Visibility);
            // The open panel must wrap its content, not keep a zero or fixed height.
            Assert.Equal(ViewGroup.LayoutParams.WrapContent, more.LayoutParameters.Height);
            Assert.Equal(Resource.Drawable.baseline_expand_less, Shown(view.ImageButtonExpand));
            view.ImageButtonExpand.PerformClick();
            Assert.False(view.IsExpanded);
            Assert.Equal(ViewStates.Gone, more.Visibility);
            Assert.Equal(Resource.Drawable.baseline_expand_more, Shown(view.ImageButtonExpand));

            // Clearing the text makes the view non-expandable again and hides the button.
            setExpandedText("");
            Assert.False(view.Expandable);
            Assert.Equal(ViewStates.Gone, view.ImageButtonExpand.Visibility);
        }

        [Fact]
        public void J18_TextExpandableRadioBooleanView_ValueAndExpansion()
        {
            var view = Show<TextExpandableRadioBooleanView>();
            // Clicking a radio sets Value, and setting Value checks the matching radio; null
            // unchecks both.
            view.RadioButtonFalse.PerformClick();
            Assert.False(view.Value);
            view.Value = true;
            Assert.True(view.RadioButtonTrue.Checked && !view.RadioButtonFalse.Checked);
            view.Value = null;
            Assert.False(view.RadioButtonTrue.Checked || view.RadioButtonFalse.Checked);
            Expansion(view, t => view.ExpandedText = t);
        }

        [Fact]
        public void J19_TextExpandableRadioCheckView_ValueAndExpansion()
        {
            var view = Show<TextExpandableRadioCheckView>();
            view.RadioButtonTrue.PerformClick();
            Assert.True(view.Value);
            view.Value = false;
            Assert.False(view.RadioButtonTrue.Checked);
            Expansion(view, t => view.ExpandedText = t);
        }

        [Fact]
        public void J20_TextExpandableRadioTrileanView_ValueAndExpansion()
        {
            var view = Show<TextExpandableRadioTrileanView>();
            // The Indeterminate radio sets the third value; assigning False leaves only its radio
            // checked.
            view.RadioButtonIndeterminate.PerformClick();
            Assert.Equal(Trilean.Indeterminate, view.Value);
            view.Value = Trilean.False;
            Assert.True(view.RadioButtonFalse.Checked && !view.RadioButtonTrue.Checked && !view.RadioButtonIndeterminate.Checked);
            view.Value = null;
            Assert.Null(view.Value);
            Expansion(view, t => view.ExpandedText = t);
        }

        /// <summary>
        /// Each value must differ from the control's starting value, or the single change expected
        /// after two equal assignments would never happen.
        /// </summary>
        [Theory]
        [InlineData(typeof(BooleanView), true)]
        [InlineData(typeof(CheckView), true)]
        [InlineData(typeof(TrileanView), Trilean.Indeterminate)]
        [InlineData(typeof(ExpandableBooleanView), false)]
        [InlineData(typeof(ExpandableCheckView), true)]
        [InlineData(typeof(ExpandableTrileanView), Trilean.True)]
        [InlineData(typeof(TextExpandableRadioBooleanView), false)]
        [InlineData(typeof(TextExpandableRadioCheckView), true)]
        [InlineData(typeof(TextExpandableRadioTrileanView), Trilean.False)]
        public void ValueHolder_RaisesOnlyOnChangeAndRejectsWrongType(Type type, object value)
        {
            var holder = (IValueHolder)Show(type);
            var changes = 0;
            holder.ValueChanged += (s, e) => changes++;
            // Assigning the current value raises nothing, and repeating an assignment raises only
            // once.
            holder.Value = holder.Value;
            Assert.Equal(0, changes);
            holder.Value = value;
            holder.Value = value;
            Assert.Equal(value, holder.Value);
            Assert.Equal(1, changes);
            // A value of the wrong type throws InvalidCastException and leaves the value and the
            // change count as they were.
            Assert.Throws<InvalidCastException>(() => holder.Value = "yes");
            Assert.Equal(value, holder.Value);
            Assert.Equal(1, changes);
        }

        [Theory]
        [InlineData(typeof(ExpandableBooleanView))]
        [InlineData(typeof(ExpandableCheckView))]
        [InlineData(typeof(ExpandableTrileanView))]
        public void Expandable_CommentExpandsWithKeyboardAndIconFollows(Type type)
        {
            var view = Show(type);
            // dynamic lets ExpandedText and IsExpanded resolve at run time, since the three types
            // arrive only as Type.
            dynamic control = view;
            var field = view.FindViewById(Resource.Id.TextInputLayout);
            var edit = view.FindViewById<EditText>(Resource.Id.EditText);
            var keyboard = (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
            Assert.Equal(ViewStates.Gone, field.Visibility);
            // Without comment text the button shows add_comment; once text is set it shows
            // insert_comment.
            Assert.Equal(Resource.Drawable.baseline_add_comment, Shown(view.FindViewById(Expand)));
            control.ExpandedText = "note";
            Assert.Equal(Resource.Drawable.baseline_insert_comment, Shown(view.FindViewById(Expand)));

            // Opening shows the text field, focuses its EditText and activates the keyboard for
            // it; closing hides the field, drops focus and leaves the keyboard not accepting text.
            view.FindViewById(Expand).PerformClick();
            Assert.True(control.IsExpanded);
            Assert.Equal(ViewStates.Visible, field.Visibility);
            Assert.True(edit.IsFocused);
            Assert.True(keyboard.IsActive(edit));
            Assert.Equal(Resource.Drawable.baseline_expand_less, Shown(view.FindViewById(Expand)));

            view.FindViewById(Expand).PerformClick();
            Assert.False(control.IsExpanded);
            Assert.Equal(ViewStates.Gone, field.Visibility);
            Assert.False(edit.IsFocused);
            Assert.False(keyboard.IsAcceptingText);
            Assert.Equal(Resource.Drawable.baseline_insert_comment, Shown(view.FindViewById(Expand)));

            control.ExpandedText = "";
            Assert.Equal(Resource.Drawable.baseline_add_comment, Shown(view.FindViewById(Expand)));
            // Expanding with empty text switches the icon to expand_less, yet the text field stays
            // Gone.
            control.IsExpanded = true;
            Assert.Equal(Resource.Drawable.baseline_expand_less, Shown(view.FindViewById(Expand)));
            Assert.Equal(ViewStates.Gone, field.Visibility);
        }

        [Fact]
        public void Layout_ControlsReadAttributesInsideControlGroup()
        {
            var activity = Host.Start<Activity>();
            // Inflating with no root builds the ControlGroup from layout attributes alone, so the
            // texts, hint and ExpandedText below all come from the layout.
            var group = (ControlGroup)LayoutInflater.From(activity).Inflate(Layouts.Resource.Layout.value_controls, null);
            activity.SetContentView(group);
            var boolean = (BooleanView)group.GetChildAt(0);
            var trilean = (ExpandableTrileanView)group.GetChildAt(1);
            var check = (TextExpandableRadioCheckView)group.GetChildAt(2);

            Assert.Equal("Ready?", boolean.Text);
            var yes = boolean.FindViewById(Yes);
            // The layout puts the Yes button first in its row, and in the trilean view the label
            // first in its row.
            Assert.Same(yes, ((ViewGroup)yes.Parent).GetChildAt(0));
            Assert.Equal("Safe?", trilean.Text);
            Assert.Equal("Why", trilean.FindViewById<EditText>(Resource.Id.EditText).Hint);
            var label = trilean.FindViewById(Resource.Id.TextView);
            Assert.Same(label, ((ViewGroup)label.Parent).GetChildAt(0));
            Assert.Equal("Agree", check.Text);
            Assert.Equal("Terms", check.ExpandedText);
            // Expanded text from the layout makes the radio check view expandable from the start.
            Assert.True(check.Expandable);

            var seen = new List<View>();
            // Inflated children still report changes through the group, in the order of
            // assignment.
            group.ChildValueChanged += (s, e) => seen.Add(e.ChildView);
            boolean.Value = false;
            check.Value = true;
            Assert.Equal(new View[] { boolean, check }, seen);
        }
    }
}
