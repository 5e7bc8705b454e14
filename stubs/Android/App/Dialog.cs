// Stand-in for the Android platform: Dialog (shown through the window manager), AlertDialog, DatePickerDialog, TimePickerDialog.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public interface IDialogInterface : Android.Runtime.IJavaObject { }
    public interface IDialogInterfaceOnCancelListener : Android.Runtime.IJavaObject { void OnCancel(IDialogInterface dialog); }
    public interface IDialogInterfaceOnDismissListener : Android.Runtime.IJavaObject { void OnDismiss(IDialogInterface dialog); }
    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }
    public class DialogClickEventArgs : EventArgs
    {
        /// <summary>
        /// The which argument is dropped and there is no Which property, unlike the platform's
        /// click arguments, which report the clicked button.
        /// </summary>
        public DialogClickEventArgs(int which) { }
    }
}

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly FrameLayout content;
        IDialogInterfaceOnDismissListener dismissListener;
        IDialogInterfaceOnCancelListener cancelListener;
        bool created, added;

        public Dialog(Context context)
        {
            Context = context;
            content = new FrameLayout(context) { Id = Android.Resource.Id.Content };
        }
        public Context Context { get; }
        public bool IsShowing { get; private set; }
        /// <summary>
        /// Nothing here sets Title, so it stays null and OnCreate never adds a title view; the
        /// platform Dialog takes one through SetTitle.
        /// </summary>
        public string Title { get; private set; }
        public event EventHandler DismissEvent, CancelEvent;

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;
        public virtual void SetContentView(View view) { content.RemoveAllViews(); content.AddView(view); }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        IWindowManager WindowManager => (IWindowManager)Context.GetSystemService(Context.WindowService);

        public virtual void Show()
        {
            if (IsShowing) return;
            if (!created) { created = true; OnCreate(null); }
            if (!added) { WindowManager.AddView(content, new WindowManagerLayoutParams(-1, -2)); added = true; }
            content.Visibility = ViewStates.Visible;
            IsShowing = true;
        }
        public void Hide() { if (added) content.Visibility = ViewStates.Gone; }
        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            if (added) { WindowManager.RemoveView(content); added = false; }
            IsShowing = false;
            DismissEvent?.Invoke(this, EventArgs.Empty);
            dismissListener?.OnDismiss(this);
        }
        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            cancelListener?.OnCancel(this);
            Dismiss();
        }
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> buttons = new();
        readonly Dictionary<int, Button> views = new();
        View custom;

        protected AlertDialog(Context context) : base(context) { }
        public void SetView(View view) => custom = view;
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => buttons[whichButton] = (text, handler);
        public Button GetButton(int whichButton) => views.TryGetValue(whichButton, out var b) ? b : null;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var panel = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            if (Title != null) panel.AddView(new TextView(Context) { Id = Android.Resource.Id.Title, Text = Title });
            if (custom != null) panel.AddView(custom);
            var bar = new LinearLayout(Context) { Orientation = Orientation.Horizontal };
            foreach (var which in new[] { (int)DialogButtonType.Neutral, (int)DialogButtonType.Negative, (int)DialogButtonType.Positive })
            {
                if (!buttons.TryGetValue(which, out var def)) continue;
                var b = new Button(Context) { Id = Android.Resource.Id.Button1 - 1 - which, Text = def.Text };
                b.Click += (s, e) => { def.Handler?.Invoke(this, new DialogClickEventArgs(which)); Dismiss(); };
                views[which] = b;
                bar.AddView(b);
            }
            panel.AddView(bar);
            SetContentView(panel);
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        public interface IOnDateSetListener : Android.Runtime.IJavaObject { void OnDateSet(DatePicker view, int year, int month, int dayOfMonth); }
        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePicker view, int year, int monthOfYear, int dayOfMonth) { View = view; Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public DatePicker View { get; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
        }

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth)
            : this(context, year, month, dayOfMonth) { if (listener != null) DateSet += (s, e) => listener.OnDateSet(e.View, e.Year, e.MonthOfYear, e.DayOfMonth); }
        DatePickerDialog(Context context, int year, int month, int day) : base(context)
        {
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, day);
            SetView(DatePicker);
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => DateSet?.Invoke(this, new DateSetEventArgs(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth)));
            SetButton((int)DialogButtonType.Negative, "Cancel", (s, e) => Cancel());
        }
        public DatePicker DatePicker { get; }
        public event EventHandler<DateSetEventArgs> DateSet;
        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);
    }

    public class TimePickerDialog : AlertDialog
    {
        public interface IOnTimeSetListener : Android.Runtime.IJavaObject { void OnTimeSet(TimePicker view, int hourOfDay, int minute); }
        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(TimePicker view, int hourOfDay, int minute) { View = view; HourOfDay = hourOfDay; Minute = minute; }
            public TimePicker View { get; }
            public int HourOfDay { get; }
            public int Minute { get; }
        }

        readonly TimePicker picker;
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
            : this(context, hourOfDay, minute, is24HourView) { if (listener != null) TimeSet += (s, e) => listener.OnTimeSet(e.View, e.HourOfDay, e.Minute); }
        TimePickerDialog(Context context, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            picker = new TimePicker(context);
            UpdateTime(hourOfDay, minute);
            SetView(picker);
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => TimeSet?.Invoke(this, new TimeSetEventArgs(picker, picker.Hour, picker.Minute)));
            SetButton((int)DialogButtonType.Negative, "Cancel", (s, e) => Cancel());
        }
        public event EventHandler<TimeSetEventArgs> TimeSet;
        public void UpdateTime(int hourOfDay, int minuteOfHour) { picker.Hour = hourOfDay; picker.Minute = minuteOfHour; }
    }
}
