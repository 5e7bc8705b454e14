// Stand-in for the Android platform: Intent, IntentFilter, BroadcastReceiver, ClipData, ComponentName.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT", ActionChooser = "android.intent.action.CHOOSER",
            ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE", CategoryOpenable = "android.intent.category.OPENABLE",
            ExtraIntent = "android.intent.extra.INTENT", ExtraTitle = "android.intent.extra.TITLE", ExtraInitialIntents = "android.intent.extra.INITIAL_INTENTS",
            ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";

        Bundle extras;
        readonly HashSet<string> categories = new();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context packageContext, Type type) { SetClass(packageContext, type); }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ComponentName Component { get; set; }
        public ClipData ClipData { get; set; }
        public ICollection<string> Categories => categories.Count == 0 ? null : categories.ToList();
        public Bundle Extras => extras == null ? null : new Bundle(extras);
        Bundle X => extras ??= new Bundle();

        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }
        public Intent SetClass(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); return this; }

        public static Intent CreateChooser(Intent target, string title)
        {
            var i = new Intent(ActionChooser);
            i.PutExtra(ExtraIntent, target);
            if (title != null) i.PutExtra(ExtraTitle, title);
            return i;
        }

        Intent Put(string name, object value) { X.Map[name] = value; return this; }
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable[] value) => Put(name, value);
        public Intent PutExtras(Bundle extras) { X.PutAll(extras); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) => Put(name, value);

        public string GetStringExtra(string name) => extras?.Read<string>(name, null);
        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.Read(name, defaultValue);
        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.Read(name, defaultValue);
        public IList<string> GetStringArrayListExtra(string name) => extras?.Read<IList<string>>(name, null);
        public Java.Lang.Object GetParcelableExtra(string name) => extras?.Read<Java.Lang.Object>(name, null) is IParcelable p ? (Java.Lang.Object)p : null;

        public override string ToString() => $"Intent {{ act={Action} dat={Data} typ={Type} cmp={Component?.ClassName} }}";
    }

    public sealed class ComponentName : Java.Lang.Object, IParcelable
    {
        /// <summary>
        /// ClassName here is the .NET full type name and no package name is kept, while on Android
        /// the component holds the app's package and the Java name of the class.
        /// </summary>
        public ComponentName(Context context, Type type) { Type = type; ClassName = type.FullName; }
        public string ClassName { get; }
        internal Type Type { get; }
    }

    public class IntentFilter : Java.Lang.Object, IParcelable
    {
        readonly List<string> actions = new(), categories = new(), types = new();
        public IntentFilter(string action) { AddAction(action); }
        public IntentFilter(string action, string dataType) { AddAction(action); AddDataType(dataType); }
        public void AddAction(string action) { if (!actions.Contains(action)) actions.Add(action); }
        public void AddCategory(string category) { if (!categories.Contains(category)) categories.Add(category); }
        public void AddDataType(string type) { if (!type.Contains('/')) type += "/*"; types.Add(type); }

        internal bool Matches(Intent intent)
        {
            if (intent.Action == null ? actions.Count == 0 : !actions.Contains(intent.Action)) return false;
            if (intent.Categories != null && intent.Categories.Any(c => !categories.Contains(c))) return false;
            var type = intent.Type;
            if (types.Count == 0) return type == null;
            if (type == null) return false;
            return types.Any(t => TypeMatch(t, type) || TypeMatch(type, t));
        }

        static bool TypeMatch(string pattern, string type)
        {
            if (pattern == "*/*" || pattern == "*") return true;
            var p = pattern.Split('/'); var t = type.Split('/');
            return string.Equals(p[0], t[0], StringComparison.OrdinalIgnoreCase) && (p.Length < 2 || p[1] == "*" || t.Length > 1 && string.Equals(p[1], t[1], StringComparison.OrdinalIgnoreCase));
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ClipData : Java.Lang.Object, IParcelable
    {
        readonly List<Item> items = new();
        /// <summary>
        /// The label and mimeTypes arguments are ignored here, while Android keeps them in the
        /// clip's ClipDescription.
        /// </summary>
        public ClipData(string label, string[] mimeTypes, Item item) { items.Add(item); }
        public int ItemCount => items.Count;
        public Item GetItemAt(int index) => items[index];
        public void AddItem(Item item) => items.Add(item);

        public class Item : Java.Lang.Object
        {
            public Item(Android.Net.Uri uri) { Uri = uri; }
            public Android.Net.Uri Uri { get; }
        }
    }
}
