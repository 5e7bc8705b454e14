/*
 * Exercises the text-entry widgets on a started activity: a clear-icon edit text, filterable edit
 * texts whose popup list is a RecyclerView or a ListView, a repeating row view, a decimal
 * precision input filter, date and time picker fields, and arrow and week pickers. Each test
 * builds its widgets and drives them through properties, synthetic touches, clicks and pre-IME key
 * events. It then asserts on text, on selection events and on which list rows are attached. The
 * static helpers share one convention: a list counts as open only while it is attached to the
 * window. The picker dialogs are reached through fragments looked up by tag in the support
 * fragment manager.
 */
using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Universal.Android.Extensions;
using Universal.Android.Text;
using Universal.Android.Widget;
using Universal.Common;
using Xunit;
using FragmentActivity = Android.Support.V7.App.AppCompatActivity;

namespace Universal.Android.Tests
{
    public class TextInputTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test runs under the invariant
        /// culture; expected strings such as "29-Feb-2024" and "Mon" depend on English month and
        /// day names.
        /// </summary>
        public TextInputTests() => CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        /// <summary>
        /// Order and case matter: rows are asserted in this order, "ANT" checks that filtering
        /// ignores case ("an" lists it), and "Green" contains "n" but neither "an" nor "go".
        /// </summary>
        static readonly string[] Fruits = { "Banana", "Mango", "ANT", "Green" };

        /// <summary>
        /// Returns the same view typed as T, so a test can create, show and keep a widget in one
        /// expression.
        /// </summary>
        static T Show<T>(Activity activity, T view) where T : View
        {
            activity.SetContentView(view);
            return view;
        }

        /// <summary>
        /// Tells a closed list (not attached, null) from an open one with no matches (""); for
        /// example, visible rows Banana and Mango give "Banana|Mango". Every child must be a
        /// TextView or the Cast throws.
        /// </summary>
        static string Rows(ViewGroup list) =>
            list.IsAttachedToWindow ? string.Join("|", list.EnumerateChildren().Cast<global::Android.Widget.TextView>().Select(t => t.Text)) : null;

        /// <summary>
        /// The event lands at (x, 10) in the view's own coordinates with zero down and event times;
        /// the result says whether the view consumed it.
        /// </summary>
        static bool Touch(View view, MotionEventActions action, float x) =>
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, action, x, 10, 0));

        [Fact]
        public void J21_ClearableEditText_IconTapClearsText()
        {
            var activity = Host.Start<Activity>();
            var edit = Show(activity, new ClearableEditText(activity));
            var cleared = 0;
            edit.TextCleared += (s, e) => { cleared++; Assert.Equal("", edit.Text); };

            edit.Text = "abc";
            // Index 2 is the right-hand compound drawable; an unfocused field shows no clear icon
            // even with text, so the tap at the right edge just below must not clear anything.
            Assert.Null(edit.GetCompoundDrawables()[2]);
            Touch(edit, MotionEventActions.Down, edit.Width);
            Touch(edit, MotionEventActions.Up, edit.Width);
            Assert.Equal("abc", edit.Text);
            // A tap at the left edge focuses the field, and focus is what makes the clear icon
            // appear.
            Touch(edit, MotionEventActions.Down, 0);
            Touch(edit, MotionEventActions.Up, 0);
            Assert.True(edit.IsFocused);
            var icon = Assert.IsType<ResourceDrawable>(edit.GetCompoundDrawables()[2]);
            Assert.Equal(Resource.Drawable.baseline_clear, icon.ResourceId);

            // Leftmost x that still counts as the icon: the width less the right padding and the
            // icon's intrinsic width, e.g. 500 - 20 - 48 = 432, so 431 misses and 432 hits.
            var minX = edit.Width - edit.PaddingRight - icon.IntrinsicWidth;
            Touch(edit, MotionEventActions.Down, minX - 1);
            Touch(edit, MotionEventActions.Up, minX - 1);
            Assert.Equal("abc", edit.Text);
            // The down inside the icon is consumed but changes nothing; the text is cleared only
            // on the up, and that up may land elsewhere inside the icon area.
            Assert.True(Touch(edit, MotionEventActions.Down, edit.Width));
            Assert.Equal("abc", edit.Text);
            Assert.True(Touch(edit, MotionEventActions.Up, minX));
            Assert.Equal("", edit.Text);
            // The TextCleared handler also asserts that the text is already empty when the event
            // is raised; the count shows one event for the whole down/up pair.
            Assert.Equal(1, cleared);
            Assert.Null(edit.GetCompoundDrawables()[2]);

            // Non-empty text brings the icon back while focused, and losing focus hides it again.
            edit.Text = "x";
            Assert.NotNull(edit.GetCompoundDrawables()[2]);
            edit.ClearFocus();
            Assert.Null(edit.GetCompoundDrawables()[2]);
        }

        [Fact]
        public void J22_FilterableEditTextOfT_FiltersSelectsAndResolves()
        {
            var activity = Host.Start<Activity>();
            // Tuples are reference types, so Assert.Same below checks that Value hands back the
            // very element picked, not one with equal text.
            var field = Show(activity, new FilterableEditText<Tuple<string>>(activity));
            var items = Fruits.Select(f => Tuple.Create(f)).ToList();
            // The projection gives the text shown in rows and matched against what is typed.
            field.SetElements(items, t => t.Item1);
            field.RequestFocus();
            var selected = new System.Collections.Generic.List<string>();
            field.ItemSelected += (s, e) => selected.Add(e.Value.Item1);

            // Case-insensitive substring filter in element order: "an" matches Banana, Mango and
            // ANT but not Green.
            field.Text = "an";
            Assert.Equal("Banana|Mango|ANT", Rows(field.RecyclerView));
            // Row 1 is Mango; choosing it sets Value, writes the projected text into the field and
            // closes the list, so Rows returns null.
            field.RecyclerView.GetChildAt(1).PerformClick();
            Assert.Same(items[1], field.Value);
            Assert.Equal("Mango", field.Text);
            Assert.Null(Rows(field.RecyclerView));

            field.Text = "Bana";
            Assert.Equal("Banana", Rows(field.RecyclerView));
            // Losing focus with exactly one match left resolves it: "Bana" becomes Banana and the
            // list closes.
            field.ClearFocus();
            Assert.Same(items[0], field.Value);
            Assert.Equal("Banana", field.Text);
            Assert.Null(Rows(field.RecyclerView));

            // Setting Value from code also raises ItemSelected, so "Green" ends the log after
            // Mango (row click) and Banana (focus loss).
            field.Value = items[3];
            Assert.Same(items[3], field.Value);
            Assert.Equal(new[] { "Mango", "Banana", "Green" }, selected);
        }

        /// <summary>
        /// Both field kinds must agree: an exact, case-sensitive match selects and closes the list
        /// ("Green", "ANT"), "green" only filters, and "q" leaves the list open but empty, read as
        /// "".
        /// </summary>
        [Theory]
        [InlineData("an", null, "Banana|Mango|ANT")]
        [InlineData("green", null, "Green")]
        [InlineData("Green", "Green", null)]
        [InlineData("ANT", "ANT", null)]
        [InlineData("q", null, "")]
        public void FilterableEditText_MatchRules(string typed, string selects, string rows)
        {
            var activity = Host.Start<Activity>();
            var layout = Show(activity, new LinearLayout(activity));
            var typedField = new FilterableEditText<string>(activity);
            var stringField = new FilterableEditText(activity);
            layout.AddView(typedField);
            layout.AddView(stringField);
            // A null projection still shows and matches the strings themselves, as the typed
            // field's rows show.
            typedField.SetElements(Fruits, null);
            stringField.SetElements(Fruits);
            string a = null, b = null;
            typedField.ItemSelected += (s, e) => a = e.Value;
            stringField.ItemSelected += (s, e) => b = e.Value;

            // Selection happens on typing alone, with no focus loss or click.
            typedField.Text = typed;
            stringField.Text = typed;
            Assert.Equal(selects, a);
            Assert.Equal(selects, typedField.Value);
            Assert.Equal(selects, b);
            Assert.Equal(rows, Rows(typedField.RecyclerView));
            // The generic field lists into a RecyclerView and the plain one into a ListView.
            Assert.Equal(rows, Rows(stringField.ListView));
        }

        [Fact]
        public void J23_FilterableEditText_ListViewPicksAndResolves()
        {
            var activity = Host.Start<Activity>();
            var field = Show(activity, new FilterableEditText(activity));
            field.SetElements(Fruits);
            field.RequestFocus();
            string picked = null;
            field.ItemSelected += (s, e) => picked = e.Value;

            // Every fruit contains "n", so all four rows show and position 3 is Green.
            field.Text = "n";
            Assert.Equal("Banana|Mango|ANT|Green", Rows(field.ListView));
            field.ListView.PerformItemClick(field.ListView.GetChildAt(3), 3, 3);
            Assert.Equal("Green", picked);
            Assert.Equal("Green", field.Text);
            Assert.Null(Rows(field.ListView));

            field.Text = "go";
            Assert.Equal("Mango", Rows(field.ListView));
            // The soft keyboard is shown first so that the Back press can be checked to hide it.
            var ime = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            ime.ShowSoftInput(field, 0);
            // A pre-IME Back press with a single match ("go" leaves Mango) resolves it, closes the
            // list and hides the keyboard.
            field.DispatchKeyEventPreIme(new KeyEvent(KeyEventActions.Down, Keycode.Back));
            Assert.Equal("Mango", picked);
            Assert.Equal("Mango", field.Text);
            Assert.Null(Rows(field.ListView));
            Assert.False(ime.IsAcceptingText);
            // With the list closed and the keyboard hidden, a second Back is not consumed and is
            // left to the activity.
            Assert.False(field.DispatchKeyEventPreIme(new KeyEvent(KeyEventActions.Down, Keycode.Back)));

            // A row layout whose root holds the TextView.
            field.ListItemResourceId = Layouts.Resource.Layout.list_row;
            // Text1 is the id looked up inside each inflated row to show the element; picking row
            // 0 after typing "n" must still give Banana.
            field.TextViewResourceId = global::Android.Resource.Id.Text1;
            field.Text = "n";
            field.ListView.PerformItemClick(field.ListView.GetChildAt(0), 0, 0);
            Assert.Equal("Banana", picked);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FilterableEditText_DeselectRaisedOnce(bool strings)
        {
            var activity = Host.Start<Activity>();
            var typed = new FilterableEditText<string>(activity);
            var plain = new FilterableEditText(activity);
            // Only the shown field receives input; both fields count into the same deselected
            // counter, so the totals cover either case.
            EditText field = strings ? plain : typed;
            Show(activity, field);
            typed.SetElements(Fruits, null);
            plain.SetElements(Fruits);
            var deselected = 0;
            typed.ItemDeselected += (s, e) => deselected++;
            plain.ItemDeselected += (s, e) => deselected++;
            field.RequestFocus();

            // "Mango" is an exact match and selects; "Mangoes" matches nothing and drops that
            // selection.
            field.Text = "Mango";
            field.Text = "Mangoes";
            // Back with no match is consumed and empties the text, yet only one deselection is
            // counted in total for the whole sequence.
            Assert.True(field.DispatchKeyEventPreIme(new KeyEvent(KeyEventActions.Down, Keycode.Back)));
            Assert.Equal("", field.Text);
            Assert.Equal(1, deselected);
            Assert.Null(typed.Value);

            // Emptying a selected field raises one deselect, and the later focus loss on empty
            // text adds none.
            field.Text = "Green";
            field.Text = "";
            Assert.Equal(2, deselected);
            field.ClearFocus();
            Assert.Equal(2, deselected);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FilterableEditText_ShowListOnEmptyFocus(bool strings)
        {
            var activity = Host.Start<Activity>();
            var layout = Show(activity, new LinearLayout(activity));
            // A second focusable field lets focus move away so the list can be seen closing.
            var other = new EditText(activity);
            var typed = new FilterableEditText<string>(activity) { ShowListOnEmptyFocus = true };
            var plain = new FilterableEditText(activity) { ShowListOnEmptyFocus = true };
            EditText field = strings ? plain : typed;
            ViewGroup list = strings ? plain.ListView : typed.RecyclerView;
            layout.AddView(other);
            layout.AddView(field);
            typed.SetElements(Fruits, null);
            plain.SetElements(Fruits);

            // With ShowListOnEmptyFocus, focusing an empty field opens the full list, and clearing
            // typed text shows the full list again instead of closing it.
            field.RequestFocus();
            Assert.Equal("Banana|Mango|ANT|Green", Rows(list));
            field.Text = "go";
            Assert.Equal("Mango", Rows(list));
            field.Text = "";
            Assert.Equal("Banana|Mango|ANT|Green", Rows(list));
            other.RequestFocus();
            Assert.Null(Rows(list));
            field.RequestFocus();
            // Back closes the list even on empty text, and it stays closed until a click on the
            // field brings it back.
            field.DispatchKeyEventPreIme(new KeyEvent(KeyEventActions.Down, Keycode.Back));
            Assert.Null(Rows(list));
            field.PerformClick();
            Assert.Equal("Banana|Mango|ANT|Green", Rows(list));
        }
            [Fact]
        public void J24_RepeatablePopupFilterableEditTextView_RowsPerValue()
        {
            var activity = Host.Start<Activity>();
            var view = Show(activity, new RepeatablePopupFilterableEditTextView(activity));
            var colours = new object[] { "Red", "Green", "Blue" };
            view.Elements = colours;
            // Assigning Value again replaces the rows instead of adding to them: after Blue/Red
            // and then Green/Blue, the rows hold exactly Green and Blue.
            view.Value = new object[] { "Blue", "Red" };
            view.Value = new object[] { "Green", "Blue" };
            Assert.Equal(new object[] { "Green", "Blue" }, view.Value.ToArray());
            Assert.Equal(new[] { "Green", "Blue" }, view.RowViews.EnumerateDescendants().OfType<PopupFilterableEditText>().Select(p => p.Text));

            var shades = new object[] { "Teal" };
            Func<object, string> upper = o => o.ToString().ToUpper();
            // Elements and Projection changed after rows exist reach the existing rows as well as
            // the row AddRow creates, as the same instances in all three.
            view.Elements = shades;
            view.Projection = upper;
            view.AddRow();
            var rows = view.RowViews.EnumerateChildren().Cast<RepeatableInputView.Row>().Select(r => (PopupFilterableEditText)r.InputView).ToList();
            Assert.Equal(3, rows.Count);
            Assert.All(rows, r => { Assert.Same(shades, r.Elements); Assert.Same(upper, r.Projection); });
            // Typing the projected text "TEAL" stores the element "Teal", so Value holds elements,
            // not the text shown.
            rows[2].Text = "TEAL";
            Assert.Equal(new object[] { "Green", "Blue", "Teal" }, view.Value.ToArray());
        }

        /// <summary>
        /// Precision 2 means at most two digits after the point. "-1" into an empty field is
        /// rejected. "4" at 1 gives "14.23" and is accepted, so digits before the point are not
        /// limited. "4" at 4 gives "1.234" with three decimals and is rejected. Replacing 1..2 with
        /// "" deletes the point, giving "123", accepted. "." at 1 in "1.2" adds a second point and
        /// is rejected.
        /// </summary>
        [Theory]
        [InlineData("", 0, 0, "-1", false)]
        [InlineData("1.23", 1, 1, "4", true)]
        [InlineData("1.23", 4, 4, "4", false)]
        [InlineData("1.23", 1, 2, "", true)]
        [InlineData("1.2", 1, 1, ".", false)]
        public void DecimalPrecisionInputFilter_Precision2(string dest, int dstart, int dend, string typed, bool accepted)
        {
            var filter = new DecimalPrecisionInputFilter(2);
            // Wrapping the typed text in "x" and "y" and passing start 1 and end typed.Length + 1
            // checks that the filter reads only the given source range.
            var source = new Java.Lang.String("x" + typed + "y");
            var result = filter.FilterFormatted(source, 1, typed.Length + 1, new SpannedString(new Java.Lang.String(dest)), dstart, dend);
            // Null keeps the input as typed; an empty sequence drops it.
            if (accepted) Assert.Null(result);
            else Assert.Equal("", result.ToString());
        }

        [Fact]
        public void J25_DecimalPrecisionInputFilter_OnEditText()
        {
            var activity = Host.Start<Activity>();
            var edit = Show(activity, new EditText(activity));
            edit.SetFilters(new IInputFilter[] { new DecimalPrecisionInputFilter(2) });
            // Setting Text runs the EditText's input filters, so the rejected "12.345" leaves the
            // field empty.
            edit.Text = "12.34";
            Assert.Equal("12.34", edit.Text);
            edit.Text = "12.345";
            Assert.Equal("", edit.Text);
        }

        /// <summary>
        /// Fails with an exception when no fragment carries the tag, so each call also asserts that
        /// the dialog was opened.
        /// </summary>
        static DatePickerDialog DateDialog(FragmentActivity activity) =>
            (DatePickerDialog)((DatePickerFragment)activity.SupportFragmentManager.FindFragmentByTag("DATEPICKERFRAGMENT")).Dialog;

        static TimePickerDialog TimeDialog(FragmentActivity activity) =>
            (TimePickerDialog)((TimePickerFragment)activity.SupportFragmentManager.FindFragmentByTag("TIMEPICKERFRAGMENT")).Dialog;

        /// <summary>
        /// Presses the dialog's positive button, which commits the picked value.
        /// </summary>
        static void Ok(AlertDialog dialog) => dialog.GetButton((int)DialogButtonType.Positive).PerformClick();

        [Fact]
        public void J26_DatePicker_TapShowsFragmentAndSetsDate()
        {
            var activity = Host.Start<FragmentActivity>();
            var layout = Show(activity, new LinearLayout(activity));
            var edit = new DatePickerEditText(activity);
            var text = new DatePickerTextView(activity);
            layout.AddView(edit);
            layout.AddView(text);

            // A raw touch (down then up) on the edit text, not only a click, opens the date
            // dialog.
            Touch(edit, MotionEventActions.Down, 5);
            Touch(edit, MotionEventActions.Up, 5);
            var dialog = DateDialog(activity);
            Assert.True(dialog.IsShowing);
            // The month argument is zero-based, so 1 is February; 2024 is a leap year, so the 29th
            // exists.
            dialog.UpdateDate(2024, 1, 29);
            Ok(dialog);
            Assert.Equal(new DateTime(2024, 2, 29), edit.Date);
            Assert.Equal("29-Feb-2024", edit.Text);
            // After OK the fragment is removed, so a later lookup by the same tag finds only a
            // newly opened one.
            Assert.Null(activity.SupportFragmentManager.FindFragmentByTag("DATEPICKERFRAGMENT"));

            text.Format = "yyyy/MM/dd";
            text.PerformClick();
            // Month 0 is January, giving 2023/01/31 in the custom format.
            DateDialog(activity).UpdateDate(2023, 0, 31);
            Ok(DateDialog(activity));
            Assert.Equal("2023/01/31", text.Text);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DatePicker_OpensOnDateWithZeroBasedMonth(bool textView)
        {
            var activity = Host.Start<FragmentActivity>();
            var edit = new DatePickerEditText(activity);
            var text = new DatePickerTextView(activity);
            View view = textView ? text : edit;
            Show(activity, view);
            edit.Date = text.Date = new DateTime(2024, 3, 15);

            view.PerformClick();
            var fragment = (DatePickerFragment)activity.SupportFragmentManager.FindFragmentByTag("DATEPICKERFRAGMENT");
            var picker = ((DatePickerDialog)fragment.Dialog).DatePicker;
            // The picker's month is one less than the field's: March (3) opens as 2.
            Assert.Equal((2024, 2, 15), (picker.Year, picker.Month, picker.DayOfMonth));
            Ok((AlertDialog)fragment.Dialog);
            Assert.Equal(new DateTime(2024, 3, 15), textView ? text.Date : edit.Date);
            // A late OnDateSet on the already confirmed fragment no longer writes into the field,
            // so the date stays 15 March.
            fragment.OnDateSet(picker, 2020, 5, 1);
            Assert.Equal(new DateTime(2024, 3, 15), textView ? text.Date : edit.Date);
        }

        [Fact]
        public void J27_TimePicker_TapShowsFragmentAndSetsTime()
        {
            var activity = Host.Start<FragmentActivity>();
            var layout = Show(activity, new LinearLayout(activity));
            var edit = new TimePickerEditText(activity);
            var text = new TimePickerTextView(activity) { Time = new TimeSpan(14, 30, 0) };
            layout.AddView(edit);
            layout.AddView(text);
            // The time is shown in 24-hour hours:minutes form.
            Assert.Equal("14:30", text.Text);

            edit.PerformClick();
            TimeDialog(activity).UpdateTime(9, 5);
            Ok(TimeDialog(activity));
            Assert.Equal(new TimeSpan(9, 5, 0), edit.Time);
            // Hours are zero-padded: 9:05 shows as "09:05".
            Assert.Equal("09:05", edit.Text);

            text.PerformClick();
            // The dialog opens on the field's current time, so OK without changes keeps 14:30.
            Ok(TimeDialog(activity));
            Assert.Equal(new TimeSpan(14, 30, 0), text.Time);
        }

        [Fact]
        public void PickerFields_TapOutsideFragmentActivityDoesNothing()
        {
            // Hosted by a plain Activity instead of the AppCompatActivity the picker tests use:
            // clicks are still handled (PerformClick returns true), but no value is set and the
            // text stays empty.
            var activity = Host.Start<Activity>();
            var layout = Show(activity, new LinearLayout(activity));
            var views = new View[] { new DatePickerEditText(activity), new DatePickerTextView(activity), new TimePickerEditText(activity), new TimePickerTextView(activity) };
            foreach (var v in views) { layout.AddView(v); Assert.True(v.PerformClick()); }
            Assert.All(views, v => Assert.Equal("", ((global::Android.Widget.TextView)v).Text));
        }

        [Fact]
        public void J28_DateArrowPickerView_ArrowsStepADay()
        {
            var activity = Host.Start<Activity>();
            var view = Show(activity, new DateArrowPickerView(activity));
            var title = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.TextViewTitle);
            // The arrow picker starts on today's date in "dd-MMM-yyyy" form.
            Assert.Equal(DateTime.Today.ToString("dd-MMM-yyyy"), title.Text);
            var events = new System.Collections.Generic.List<DateTime>();
            view.OnDateSelected += (s, e) => events.Add(e.Date);

            // Setting Date from code updates the title without raising OnDateSelected; the event
            // log holds only the three arrow taps.
            view.Date = new DateTime(2024, 3, 1);
            Assert.Equal("01-Mar-2024", title.Text);
            // Stepping back from 1 March 2024 lands on the leap day.
            Host.Tap(view.FindViewById(Resource.Id.ButtonPrevious));
            Assert.Equal("29-Feb-2024", title.Text);
            // Changing Projection re-renders the current title at once.
            view.Projection = d => d.ToString("yyyy-MM-dd");
            Assert.Equal("2024-02-29", title.Text);
            Host.Tap(view.FindViewById(Resource.Id.ButtonNext));
            Host.Tap(view.FindViewById(Resource.Id.ButtonNext));
            Assert.Equal("2024-03-02", title.Text);
            Assert.Equal(new[] { new DateTime(2024, 2, 29), new DateTime(2024, 3, 1), new DateTime(2024, 3, 2) }, events);
        }

        [Fact]
        public void J29_WeekArrowPickerView_ArrowsStepAWeek()
        {
            var activity = Host.Start<Activity>();
            var view = Show(activity, new WeekArrowPickerView(activity));
            var title = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.TextViewTitle);
            var events = new System.Collections.Generic.List<DateTime>();
            view.OnWeekSelected += (s, e) => events.Add(e.Week.Start);

            // 6 March 2024 is a Wednesday; with the default start the week runs from Sunday 3 to
            // Saturday 9 March, and setting Week from code raises no event.
            view.Week = new Week(new DateTime(2024, 3, 6));
            Assert.Equal("03-Mar-2024 to 09-Mar-2024", title.Text);
            Host.Tap(view.FindViewById(Resource.Id.ButtonNext));
            Assert.Equal("10-Mar-2024 to 16-Mar-2024", title.Text);
            // The two Previous taps from 10 March go to 3 March and then 25 February, shown
            // through the new projection as "02/25".
            view.Projection = w => w.Start.ToString("MM/dd");
            Host.Tap(view.FindViewById(Resource.Id.ButtonPrevious));
            Host.Tap(view.FindViewById(Resource.Id.ButtonPrevious));
            Assert.Equal("02/25", title.Text);
            Assert.Equal(new[] { new DateTime(2024, 3, 10), new DateTime(2024, 3, 3), new DateTime(2024, 2, 25) }, events);
        }

        [Fact]
        public void J30_WeekDatePickerView_TogglesDaysAndNavigates()
        {
            var activity = Host.Start<Activity>();
            var view = Show(activity, new WeekDatePickerView(activity));
            var title = view.FindViewById<global::Android.Widget.TextView>(Resource.Id.TextViewTitle);
            var containers = view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutContainers).EnumerateChildren().Cast<WeekDatePickerDateContainer>().ToList();
            Assert.Equal(7, containers.Count);
            // The default week starts on Saturday and contains today.
            Assert.Equal(DayOfWeek.Saturday, containers[0].Date.DayOfWeek);
            Assert.Contains(DateTime.Today, containers.Select(c => c.Date));

            // A Saturday start puts 6 March in the week from Saturday 2 to Friday 8 March, so
            // container 2 is Monday 4 March.
            view.Week = new Week(new DateTime(2024, 3, 6), DayOfWeek.Saturday);
            Assert.Equal("2 Mar to 8 Mar", title.Text);
            Assert.Equal(("4", "Mon"), (containers[2].TextViewDate.Text, containers[2].TextViewDay.Text));
            var log = new System.Collections.Generic.List<string>();
            foreach (var c in containers)
            {
                c.DateSelected += (s, e) => log.Add("+" + e.Value.Day);
                c.DateDeselected += (s, e) => log.Add("-" + e.Value.Day);
            }

            // Clicks toggle: container 1 (3 March) selects, container 4 (6 March) selects, and
            // container 1 again deselects.
            containers[1].PerformClick();
            containers[4].PerformClick();
            containers[1].PerformClick();
            // Selecting from code marks 8 March (container 6) with its selected background but
            // raises no container event, so the log has no "+8".
            view.Select(new DateTime(2024, 3, 8));
            Assert.Equal(new[] { "+3", "+6", "-3" }, log);
            Assert.Equal(new[] { new DateTime(2024, 3, 6), new DateTime(2024, 3, 8) }, view.SelectedDates);
            Assert.Same(containers[6].SelectedBackground, containers[6].Background);
            view.Unselect(new DateTime(2024, 3, 6));
            Assert.Single(view.SelectedDates);

            // Moving to another week clears the selection.
            Host.Tap(view.FindViewById(Resource.Id.ButtonNext));
            Assert.Equal("9 Mar to 15 Mar", title.Text);
            Assert.Empty(view.SelectedDates);
            Host.Tap(view.FindViewById(Resource.Id.ButtonPrevious));
            Assert.Equal(new DateTime(2024, 3, 2), view.Week.Start);

            // The arrows become Invisible rather than Gone, so they keep their space in the
            // layout.
            view.NavigationEnabled = false;
            Assert.Equal(ViewStates.Invisible, view.FindViewById(Resource.Id.ButtonPrevious).Visibility);
            Assert.Equal(ViewStates.Invisible, view.FindViewById(Resource.Id.ButtonNext).Visibility);
        }

        /// <summary>
        /// Dates outside the shown week (2 to 8 March) throw: 9 March and 1 March lie just outside
        /// it. 5 March at 10:00 also throws although that day is shown, so a time of day is not
        /// ignored.
        /// </summary>
        [Theory]
        [InlineData(false, "2024-03-09")]
        [InlineData(true, "2024-03-01")]
        [InlineData(false, "2024-03-05 10:00")]
        public void WeekDatePickerView_DateNotShownThrows(bool unselect, string date)
        {
            var activity = Host.Start<Activity>();
            var view = Show(activity, new WeekDatePickerView(activity)) ;
            view.Week = new Week(new DateTime(2024, 3, 6), DayOfWeek.Saturday);
            var d = DateTime.Parse(date, CultureInfo.InvariantCulture);
            Assert.Throws<InvalidOperationException>(() => { if (unselect) view.Unselect(d); else view.Select(d); });
        }
    }
}
