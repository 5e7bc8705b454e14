/*
 * Text fields that suggest values from a list while the user types, in two forms: a generic one
 * that shows elements of any type through a text projection in a RecyclerView, and one for plain
 * strings in a ListView. Each text change filters the elements by case-insensitive substring and
 * shows the matches in a popup window, added through the window manager just below the field. An
 * exact single match with the popup closed counts as a selection. Tapping a row, pressing Back or
 * losing focus settles the text on an element or clears it, closes the popup and raises
 * ItemSelected or ItemDeselected. IsShowingList tracks whether the popup is attached and guards
 * the AddView and RemoveView calls, while HasItemSelected keeps selection and deselection events
 * paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Universal.Android.RecyclerView;

namespace Universal.Android.Widget
{
    public class FilterableEditText<T> : ClearableEditText
    {
        /// <summary>
        /// Last selected element: set by a row click, by OnTextChanged on an exact single match and
        /// by OnForceResolve, and reset to default when the text is emptied after a selection or
        /// cannot be resolved.
        /// </summary>
        private T mValue;

        #region CONSTRUCTORS

        /// <summary>
        /// Wraps an existing Java peer; Initialize does not run here, so Elements, RecyclerView and
        /// the click handler stay unset.
        /// </summary>
        public FilterableEditText(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public FilterableEditText(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public FilterableEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public FilterableEditText(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        public FilterableEditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs, defStyleAttr, defStyleRes);
        }
        #endregion

        #region GETTERS/SETTERS
        public event EventHandler<ItemSelectedEventArgs<T>> ItemSelected;
        public event EventHandler<EventArgs> ItemDeselected;

        /// <summary>
        /// When true, clicking or focusing the empty field opens the full element list, and
        /// clearing the text keeps an open list showing every element. It is read from the
        /// showListOnEmptyFocus XML attribute and defaults to false.
        /// </summary>
        public bool ShowListOnEmptyFocus { get; set; }

        /// <summary>
        /// True while RecyclerView is attached to the window manager, so the popup is not added
        /// twice or removed when it is absent.
        /// </summary>
        protected bool IsShowingList { get; set; }

        protected Func<T, string> Projection { get; set; }

        public IEnumerable<T> Elements { get; set; }

        public global::Android.Support.V7.Widget.RecyclerView RecyclerView { get; protected set; }

        /// <summary>
        /// Records whether ItemSelected was raised for the current text, so ItemDeselected fires
        /// only after a selection.
        /// </summary>
        protected bool HasItemSelected { get; set; }

        /// <summary>
        /// Replaces the source list and the text projection; a null projection falls back to
        /// ToString. The adapter's Items are not touched here and take the new list the next time
        /// the popup is filled.
        /// </summary>
        public virtual void SetElements(IEnumerable<T> elements, Func<T, string> projection)
        {
            Elements = elements;
            Projection = projection ?? (x => x.ToString());
        }

        /// <summary>
        /// Filters lazily on each enumeration, so every use in OnTextChanged runs Projection again.
        /// With text "ap", both "Apple" and "Grape" match; empty text matches every element.
        /// </summary>
        public virtual IEnumerable<T> MatchingElements => Elements.Where(x => Projection(x).Contains(Text, StringComparison.OrdinalIgnoreCase));

        public virtual T Value
        {
            get => mValue;
            // Only an element found in Elements is accepted, and its projected text is written to
            // Text, which then goes through OnTextChanged like typed input; any other value is
            // ignored.
            set
            {
                if (Elements.Contains(value))
                    Text = Projection(value);
            }
        }

        /// <summary>
        /// Carries the chosen element to ItemSelected handlers.
        /// </summary>
        public class ItemSelectedEventArgs<X> : EventArgs
        {
            public X Value { get; private set; }

            public ItemSelectedEventArgs(X value)
            {
                Value = value;
            }
        }
        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Shared by the four constructors: it starts with an empty element list, builds the popup
        /// RecyclerView and its adapter, reads the XML attribute and routes clicks. The window
        /// manager fetched here is captured by each row's click handler so the row can close the
        /// popup.
        /// </summary>
        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Elements = new List<T>();

            var windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();

            RecyclerView = new global::Android.Support.V7.Widget.RecyclerView(Context);
            RecyclerView.SetLayoutManager(new LinearLayoutManager(Context));

            // The adapter starts on the initial empty list; OnClick, OnTextChanged and
            // OnFocusChanged replace its Items before each show or refresh.
            RecyclerView.SetAdapter(
                new AdapterProxy<ViewHolderProxy<TextView<T>>, T>(Elements,

                    // Delegate OnBindViewHolder
                    (holder, items, position) =>
                    {
                        // Position indexes whatever sequence was last assigned to Items, walked
                        // from its start.
                        var item = items.ElementAt(position);
                        holder.ItemView.Value = item;
                    },

                    // Delegate OnCreateViewHolder
                    (parent, viewType) =>
                    {
                        // Each row is a TextView<T> holding its element in Value and displaying it
                        // through this field's Projection.
                        var textView = new TextView<T>(parent.Context);
                        textView.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        // 16843679 is the theme attribute for list item text, so the style it
                        // names is looked up before it is applied.
                        TypedValue appearance = new TypedValue();
                        Context.Theme.ResolveAttribute(16843679, appearance, true);
                        textView.SetTextAppearance(appearance.ResourceId);
                        textView.Gravity = GravityFlags.CenterVertical;

                        // One TypedValue serves three attributes; each ResolveAttribute overwrites
                        // it, so each dimension is converted to pixels with the display metrics
                        // before the next attribute is resolved.
                        TypedValue value = new TypedValue();
                        Context.Theme.ResolveAttribute(global::Android.Resource.Attribute.ListPreferredItemPaddingLeft, value, true);
                        DisplayMetrics metrics = new DisplayMetrics();
                        windowManager.DefaultDisplay.GetMetrics(metrics);
                        int paddingLeft = (int)value.GetDimension(metrics);
                        Context.Theme.ResolveAttribute(global::Android.Resource.Attribute.ListPreferredItemPaddingRight, value, true);
                        int paddingRight = (int)value.GetDimension(metrics);
                        Context.Theme.ResolveAttribute(global::Android.Resource.Attribute.ListPreferredItemHeightSmall, value, true);
                        int minHeight = (int)value.GetDimension(metrics);
                        // Theme padding is applied only horizontally; the row height comes from
                        // the minimum height.
                        textView.SetPadding(paddingLeft, 0, paddingRight, 0);
                        textView.SetMinHeight(minHeight);

                        textView.SetTextColor(Color.Black);
                        textView.Projection = Projection;

                        // Text is assigned while IsShowingList is still true, so the OnTextChanged
                        // it triggers only refreshes the list instead of selecting and raising
                        // ItemSelected a second time. The popup is removed after the handlers have
                        // run.
                        textView.Click += (sender, eventArgs) =>
                        {
                            var selectedValue = textView.Value;
                            Text = Projection(selectedValue);
                            mValue = selectedValue;
                            HasItemSelected = true;
                            ItemSelected?.Invoke(this, new ItemSelectedEventArgs<T>(selectedValue));
                            windowManager.RemoveView(RecyclerView);
                            IsShowingList = false;
                        };

                        return new ViewHolderProxy<TextView<T>>(textView);
                    }));

            // Attributes exist only when the view is inflated from XML; with the code-only
            // constructor ShowListOnEmptyFocus stays false until set. Recycle releases the
            // TypedArray once the value is read.
            if (attrs != null)
            {
                var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.FilterableEditText);
                ShowListOnEmptyFocus = a.GetBoolean(Resource.Styleable.FilterableEditText_showListOnEmptyFocus, false);
                a.Recycle();
            }

            // Taps are routed to OnClick, which reopens the full list on an empty field;
            // OnFocusChanged covers the same case when focus arrives.
            Click += (sender, eventArgs) => OnClick();
        }

        #endregion

        #region PROTECTED METHODS

        /// <summary>
        /// Opens the full list only when the option is on, the text is empty, there is something to
        /// show and the popup is not already attached; otherwise a tap does nothing here.
        /// </summary>
        protected virtual void OnClick()
        {
            if (ShowListOnEmptyFocus && Text == string.Empty && Elements.Any() && !IsShowingList)
            {
                var windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();

                ((AdapterProxy<ViewHolderProxy<TextView<T>>, T>)RecyclerView.GetAdapter()).Items = Elements;
                RecyclerView.GetAdapter().NotifyDataSetChanged();

                // A wrap-content panel window flagged NotFocusable, so typing keeps going to the
                // field. With gravity Left|Top, X and Y are offsets from the window's top-left: a
                // field at (40, 300) with Height 120 puts the popup at (40, 420), directly under
                // it.
                var params_ = new WindowManagerLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, WindowManagerTypes.ApplicationPanel, WindowManagerFlags.NotFocusable | WindowManagerFlags.AltFocusableIm, Format.Translucent);
                var arr = new int[2];
                GetLocationInWindow(arr);
                params_.Gravity = GravityFlags.Left | GravityFlags.Top;
                params_.X = arr[0];
                params_.Y = arr[1] + Height;
                RecyclerView.SetBackgroundColor(Color.White);
                windowManager.AddView(RecyclerView, params_);
                IsShowingList = true;
            }
        }

        #endregion

        #region OVERRIDDEN METHODS

        /// <summary>
        /// Runs on every text change, whether typed or set from Value, a row click or
        /// OnForceResolve, and is where filtering and automatic selection happen.
        /// </summary>
        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);

            var windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();

            // If the user has typed something into the EditText
            if (Text.Length > 0)
            {
                // If there is only 1 element that matches what has been typed
                if (MatchingElements.Count() == 1 && Projection(MatchingElements.Single()) == Text &&
                    !IsShowingList)
                {
                    // Self-selection needs one match whose projection equals the text exactly,
                    // with the list closed. With "Apple" and "Apricot", the text "Apricot"
                    // selects. The texts "apricot" (Contains matches, but the case-sensitive
                    // equality fails) and "apr" both show a one-row list instead.
                    HasItemSelected = true;
                    var val = MatchingElements.Single();
                    mValue = val;
                    ItemSelected?.Invoke(this, new ItemSelectedEventArgs<T>(val));
                }
                else
                {
                    ((AdapterProxy<ViewHolderProxy<TextView<T>>, T>) RecyclerView.GetAdapter()).Items =
                        MatchingElements.ToList();
                    // The adapter gets a snapshot of the matches, which can be empty, leaving the
                    // popup open with no rows.
                    RecyclerView.GetAdapter().NotifyDataSetChanged();

                    // Only the first change that does not self-select attaches the popup; later
                    // ones just refresh it.
                    if (!IsShowingList)
                    {
                        var params_ = new WindowManagerLayoutParams(ViewGroup.LayoutParams.WrapContent,
                            ViewGroup.LayoutParams.WrapContent, WindowManagerTypes.ApplicationPanel,
                            WindowManagerFlags.NotFocusable | WindowManagerFlags.AltFocusableIm, Format.Translucent);
                        var arr = new int[2];
                        GetLocationInWindow(arr);
                        params_.Gravity = GravityFlags.Left | GravityFlags.Top;
                        params_.X = arr[0];
                        params_.Y = arr[1] + Height;
                        RecyclerView.SetBackgroundColor(Color.White);
                        windowManager.AddView(RecyclerView, params_);
                        IsShowingList = true;
                    }
                }
            }
            else
            {
                // Empty text closes the popup unless ShowListOnEmptyFocus is set, in which case an
                // open popup goes back to listing every element.
                if (!ShowListOnEmptyFocus && IsShowingList)
                {
                    windowManager.RemoveView(RecyclerView);
                    IsShowingList = false;
                }
                else if (ShowListOnEmptyFocus && IsShowingList)
                {
                    ((AdapterProxy<ViewHolderProxy<TextView<T>>, T>) RecyclerView.GetAdapter()).Items = Elements;
                    RecyclerView.GetAdapter().NotifyDataSetChanged();
                }

                // ItemDeselected fires before mValue is reset, so handlers can still read the old
                // Value.
                if (HasItemSelected)
                {
                    ItemDeselected?.Invoke(this, new EventArgs());
                    mValue = default(T);
                    HasItemSelected = false;
                }
            }
        }

        /// <summary>
        /// Back is caught before the keyboard handles it, but only while the popup is open. The
        /// text is resolved, the popup closed and the keyboard hidden, and returning true consumes
        /// the key. With the popup closed, false lets Back proceed normally.
        /// </summary>
        public override bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back && IsShowingList)
            {
                OnForceResolve();
                Context.GetSystemService("input_method").JavaCast<global::Android.Views.InputMethods.InputMethodManager>()
                    .HideSoftInputFromWindow(WindowToken, 0);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Losing focus resolves the text and closes any popup; gaining it on an empty field opens
        /// the full list under the same conditions as OnClick.
        /// </summary>
        protected override void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction,
            global::Android.Graphics.Rect previouslyFocusedRect)
        {
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);

            if (!gainFocus)
            {
                OnForceResolve();
            }
            else if (ShowListOnEmptyFocus && Text == string.Empty && Elements.Any() && !IsShowingList)
            {
                var windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();

                ((AdapterProxy<ViewHolderProxy<TextView<T>>, T>)RecyclerView.GetAdapter()).Items = Elements;
                RecyclerView.GetAdapter().NotifyDataSetChanged();

                var params_ = new WindowManagerLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, WindowManagerTypes.ApplicationPanel, WindowManagerFlags.NotFocusable | WindowManagerFlags.AltFocusableIm, Format.Translucent);
                var arr = new int[2];
                GetLocationInWindow(arr);
                params_.Gravity = GravityFlags.Left | GravityFlags.Top;
                params_.X = arr[0];
                params_.Y = arr[1] + Height;
                RecyclerView.SetBackgroundColor(Color.White);
                windowManager.AddView(RecyclerView, params_);
                IsShowingList = true;
            }
        }

        #endregion

        /// <summary>
        /// Settles the text on an element or clears it. With "Banana" and "Cabana" and the text
        /// "ban", both match, and the first, "Banana", becomes the text and the selection. With no
        /// match, or empty text, the field is cleared and a recorded selection is deselected.
        /// </summary>
        protected virtual void OnForceResolve()
        {
            var windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();

            if (Text != string.Empty && MatchingElements.Any())
            {
                var first = MatchingElements.First();
                // The OnTextChanged this triggers never clears mValue for non-empty text. It
                // selects first itself when the list is closed and first is the one exact match,
                // so HasItemSelected is reset before and the event is raised here only otherwise.
                HasItemSelected = false;
                Text = Projection(first);
                if (!HasItemSelected)
                {
                    mValue = first;
                    HasItemSelected = true;
                    ItemSelected?.Invoke(this, new ItemSelectedEventArgs<T>(first));
                }
            }
            else
            {
                if (HasItemSelected)
                    ItemDeselected?.Invoke(this, new EventArgs());

                mValue = default(T);
                // Cleared before Text is emptied, so the OnTextChanged that follows does not raise
                // ItemDeselected a second time.
                HasItemSelected = false;
                Text = string.Empty;
            }

            // Emptying the text without ShowListOnEmptyFocus may already have closed the popup
            // inside OnTextChanged, so the flag is checked again here.
            if (IsShowingList)
            {
                windowManager.RemoveView(RecyclerView);
                IsShowingList = false;
            }
        }
    }

    /// <summary>
    /// String-only form: each element is its own text, rows come from an ArrayAdapter layout, and
    /// the ListView popup gets a new adapter on each show or filter. Selection raises the chosen
    /// string itself.
    /// </summary>
    public class FilterableEditText : ClearableEditText
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Wraps an existing Java peer; Initialize does not run, so Elements and ListView stay
        /// unset.
        /// </summary>
        public FilterableEditText(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public FilterableEditText(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public FilterableEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public FilterableEditText(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        public FilterableEditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize(context, attrs, defStyleAttr, defStyleRes);
        }
        #endregion

        #region GETTERS/SETTERS
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<EventArgs> ItemDeselected;

        public bool ShowListOnEmptyFocus { get; set; }

        protected bool IsShowingList { get; set; }
        /// <summary>
        /// SetElements stores a copy, so later changes to the caller's sequence are not seen.
        /// </summary>
        public List<string> Elements { get; set; }

        public ListView ListView { get; protected set; }

        /// <summary>
        /// Optional row layout; when set, TextViewResourceId names the TextView inside it.
        /// </summary>
        public int? ListItemResourceId { get; set; }

        /// <summary>
        /// Used as the row layout itself when ListItemResourceId is null, so it must then be a
        /// TextView layout.
        /// </summary>
        public int TextViewResourceId { get; set; } = global::Android.Resource.Layout.SimpleListItem1;

        protected bool HasItemSelected { get; set; }

        public virtual void SetElements(IEnumerable<string> elements)
        {
            Elements = elements.ToList();
        }

        /// <summary>
        /// The same case-insensitive substring filter as the generic form, applied to the strings
        /// directly; empty text matches all of them.
        /// </summary>
        public virtual IEnumerable<string> MatchingElements =>
            Elements.Where(x => x.Contains(this.Text, StringComparison.OrdinalIgnoreCase));

        public class ItemSelectedEventArgs : EventArgs
        {
            public string Value { get; private set; }

            public ItemSelectedEventArgs(string value)
            {
                Value = value;
            }
        }
        #endregion

        #region PRIVATE METHODS

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Elements = new List<string>();

            ListView = new ListView(Context);
            ListView.ItemClick += (itemClickSender, itemClickEventArgs) =>
            {
                // The text is read where the adapter wrote it: the TextViewResourceId view inside a
                // ListItemResourceId row, else the row itself. Setting Text while the list is open
                // only refreshes it.
                Text = (ListItemResourceId != null ? itemClickEventArgs.View.FindViewById<TextView>(TextViewResourceId) : (TextView)itemClickEventArgs.View).Text;
                // Set after the text so that the refresh triggered by assigning Text comes first.
                HasItemSelected = true;
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(Text));
                Context.GetSystemService("window").JavaCast<IWindowManager>().RemoveView(ListView);
                IsShowingList = false;
            };

            if (attrs != null)
            {
                var a = Context.ObtainStyledAttributes(attrs, Resource.Styleable.FilterableEditText);
                ShowListOnEmptyFocus = a.GetBoolean(Resource.Styleable.FilterableEditText_showListOnEmptyFocus, false);
                a.Recycle();
            }

            Click += (sender, eventArgs) => OnClick();
        }

        #endregion

        #region PROTECTED METHODS

        protected virtual void OnClick()
        {
            if (ShowListOnEmptyFocus && Text == string.Empty && Elements.Any() && !IsShowingList)
            {
                var windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();

                ArrayAdapter<string> adapter;

                // The three-argument ArrayAdapter treats TextViewResourceId as the row layout; the
                // four-argument form inflates ListItemResourceId and writes each string into its
                // view with id TextViewResourceId.
                if (ListItemResourceId != null)
                    adapter = new ArrayAdapter<string>(Context, ListItemResourceId.Value, TextViewResourceId, Elements);
                else
                    adapter = new ArrayAdapter<string>(Context, TextViewResourceId, Elements);
                ListView.Adapter = adapter;

                var params_ = new WindowManagerLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, WindowManagerTypes.ApplicationPanel, WindowManagerFlags.NotFocusable | WindowManagerFlags.AltFocusableIm, Format.Translucent);
                var arr = new int[2];
                GetLocationInWindow(arr);
                params_.Gravity = GravityFlags.Left | GravityFlags.Top;
                params_.X = arr[0];
                params_.Y = arr[1] + Height;
                ListView.SetBackgroundColor(Color.White);
                windowManager.AddView(ListView, params_);
                IsShowingList = true;
            }
        }

        #endregion

        #region OVERRIDDEN METHODS

        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            base.OnTextChanged(text, start, lengthBefore, lengthAfter);

            var windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();

            // If the user has typed something into the EditText
            if (Text.Length > 0)
            {
                // If there is only 1 element that matches what has been typed
                if (MatchingElements.Count() == 1 && MatchingElements.Single() == Text && !IsShowingList)
                {
                    // The text is the value here, so nothing else is stored. The equality is
                    // case-sensitive: "apple" against "Apple" shows the list rather than
                    // selecting.
                    HasItemSelected = true;
                    ItemSelected?.Invoke(this, new ItemSelectedEventArgs(Text));
                }
                else
                {
                    ArrayAdapter<string> adapter;

                    if (ListItemResourceId != null)
                        adapter = new ArrayAdapter<string>(Context, ListItemResourceId.Value, TextViewResourceId, MatchingElements.ToList());
                    else
                        adapter = new ArrayAdapter<string>(Context, TextViewResourceId, MatchingElements.ToList());

                    // A fresh adapter holds a snapshot of the matches; an already open popup is
                    // refreshed below rather than added again.
                    ListView.Adapter = adapter;

                    if (!IsShowingList)
                    {
                        var params_ = new WindowManagerLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, WindowManagerTypes.ApplicationPanel, WindowManagerFlags.NotFocusable | WindowManagerFlags.AltFocusableIm, Format.Translucent);
                        var arr = new int[2];
                        GetLocationInWindow(arr);
                        params_.Gravity = GravityFlags.Left | GravityFlags.Top;
                        params_.X = arr[0];
                        params_.Y = arr[1] + Height;
                        ListView.SetBackgroundColor(Color.White);
                        windowManager.AddView(ListView, params_);
                        IsShowingList = true;
                    }
                    else
                        adapter.NotifyDataSetChanged();
                }
            }
            else
            {
                // Same empty-text handling as the generic form: the list closes, or resets to
                // every element when ShowListOnEmptyFocus is set.
                if (!ShowListOnEmptyFocus && IsShowingList)
                {
                    windowManager.RemoveView(ListView);
                    IsShowingList = false;
                }
                else if (ShowListOnEmptyFocus && IsShowingList)
                {
                    ArrayAdapter<string> adapter;

                    if (ListItemResourceId != null)
                        adapter = new ArrayAdapter<string>(Context, ListItemResourceId.Value, TextViewResourceId, Elements);
                    else
                        adapter = new ArrayAdapter<string>(Context, TextViewResourceId, Elements);

                    ListView.Adapter = adapter;
                    adapter.NotifyDataSetChanged();
                }

                // Deselection is raised only once per selection.
                if (HasItemSelected)
                {
                    ItemDeselected?.Invoke(this, new EventArgs());
                    HasItemSelected = false;
                }
            }
        }

        public override bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back && IsShowingList)
            {
                // Resolving closes the popup before the keyboard is hidden; returning true
                // consumes Back.
                OnForceResolve();
                Context.GetSystemService("input_method").JavaCast<global::Android.Views.InputMethods.InputMethodManager>()
                    .HideSoftInputFromWindow(WindowToken, 0);

                return true;
            }
            else
            {
                return false;
            }
        }

        protected override void OnFocusChanged(bool gainFocus, [GeneratedEnum] FocusSearchDirection direction,
            global::Android.Graphics.Rect previouslyFocusedRect)
        {
            base.OnFocusChanged(gainFocus, direction, previouslyFocusedRect);

            // Leaving the field resolves it; focusing an empty field opens the full list under the
            // same rules as OnClick.
            if (!gainFocus)
            {
                OnForceResolve();
            }
            else if (ShowListOnEmptyFocus && Text == string.Empty && Elements.Any() && !IsShowingList)
            {
                var windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();

                ArrayAdapter<string> adapter;

                if (ListItemResourceId != null)
                    adapter = new ArrayAdapter<string>(Context, ListItemResourceId.Value, TextViewResourceId, Elements);
                else
                    adapter = new ArrayAdapter<string>(Context, TextViewResourceId, Elements);

                ListView.Adapter = adapter;

                var params_ = new WindowManagerLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, WindowManagerTypes.ApplicationPanel, WindowManagerFlags.NotFocusable | WindowManagerFlags.AltFocusableIm, Format.Translucent);
                var arr = new int[2];
                GetLocationInWindow(arr);
                params_.Gravity = GravityFlags.Left | GravityFlags.Top;
                params_.X = arr[0];
                params_.Y = arr[1] + Height;
                ListView.SetBackgroundColor(Color.White);
                windowManager.AddView(ListView, params_);
                IsShowingList = true;
            }
        }

        #endregion

        /// <summary>
        /// Same resolution as the generic OnForceResolve, with the matched string serving as both
        /// the text and the ItemSelected value.
        /// </summary>
        protected virtual void OnForceResolve()
        {
            var windowManager = Context.GetSystemService("window").JavaCast<IWindowManager>();

            if (Text != string.Empty && MatchingElements.Any())
            {
                // OnTextChanged selects on its own when the list is closed and the text is the one
                // exact match, so the event is raised here only when it did not.
                HasItemSelected = false;
                // The text "ban" against "Banana" and "Cabana" becomes "Banana".
                Text = MatchingElements.First();
                if (!HasItemSelected)
                {
                    HasItemSelected = true;
                    ItemSelected?.Invoke(this, new ItemSelectedEventArgs(Text));
                }
            }
            else
            {
                if (HasItemSelected)
                    ItemDeselected?.Invoke(this, new EventArgs());

                // Cleared before emptying the text so OnTextChanged does not raise ItemDeselected
                // again.
                HasItemSelected = false;
                Text = string.Empty;
            }

            if (IsShowingList)
            {
                windowManager.RemoveView(ListView);
                IsShowingList = false;
            }
        }
    }
}
