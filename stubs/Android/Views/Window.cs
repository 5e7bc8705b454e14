// Stand-in for the Android platform: Window, window manager (view roots laid out at the screen size), display and layout inflater.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    // The root of an attached view tree: sizes it (screen size unless laid out before) and re-lays it out when a view asks.
    internal class ViewRoot
    {
        public readonly View View;
        public readonly ViewGroup.LayoutParams Params;
        public readonly Android.OS.IBinder Token = new Android.OS.Binder();
        public int X, Y;
        internal bool traversing;
        bool again;
        readonly bool sizedByWindow;
        readonly List<Action> afterLayout = new List<Action>();

        public ViewRoot(View view, ViewGroup.LayoutParams p) { View = view; Params = p; sizedByWindow = view.windowSized = !view.IsLaidOut || view.windowSized; }

        public void Attach()
        {
            View.DispatchAttachedToWindow(this);
            ScheduleTraversal();
        }
        public void AfterLayout(Action a) => afterLayout.Add(a);
        /// <summary>
        /// Runs measure and layout straight away, and repeats them up to ten times while views ask
        /// for layout during a pass. Android's view root instead posts traversals to run on a later
        /// frame.
        /// </summary>
        public void ScheduleTraversal()
        {
            if (traversing) { again = true; return; }
            traversing = true;
            try
            {
                int n = 0;
                do
                {
                    again = false;
                    var dm = View.Context.Resources.DisplayMetrics;
                    int w, h;
                    if (sizedByWindow)
                    {
                        w = Spec(Params.Width, dm.WidthPixels); h = Spec(Params.Height, dm.HeightPixels);
                    }
                    else
                    {
                        w = View.MeasureSpec.MakeMeasureSpec(View.Width, MeasureSpecMode.Exactly); h = View.MeasureSpec.MakeMeasureSpec(View.Height, MeasureSpecMode.Exactly);
                    }
                    View.Measure(w, h);
                    View.Layout(0, 0, View.MeasuredWidth, View.MeasuredHeight);
                    if (Params is WindowManagerLayoutParams wp)
                    {
                        X = Pos(wp.Gravity, 0, dm.WidthPixels, View.Width, wp.X);
                        Y = Pos(wp.Gravity, 4, dm.HeightPixels, View.Height, wp.Y);
                    }
                } while (again && ++n < 10);
            }
            finally { traversing = false; }
            var pending = afterLayout.ToArray();
            afterLayout.Clear();
            foreach (var a in pending) a();
        }
        static int Spec(int dim, int screen) => dim >= 0 ? View.MeasureSpec.MakeMeasureSpec(dim, MeasureSpecMode.Exactly)
            : View.MeasureSpec.MakeMeasureSpec(screen, dim == -1 ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost);
        static int Pos(GravityFlags g, int shift, int screen, int size, int offset)
        {
            int bits = ((int)g >> shift) & 7;
            return bits == 3 ? offset : bits == 5 ? screen - size - offset : (screen - size) / 2 + offset;
        }
        public void Detach() => View.DispatchDetachedFromWindow();
    }

    public partial class Window : Java.Lang.Object
    {
        readonly FrameLayout content;
        public Window(Context context)
        {
            Context = context;
            var decor = new FrameLayout(context);
            content = new FrameLayout(context) { Id = Android.Resource.Id.Content };
            decor.AddView(content, new FrameLayout.LayoutParams(-1, -1));
            DecorView = decor;
            // The decor is attached to a view root as soon as the window is built. In Android, an
            // activity's decor is added to the window manager only when the activity is first
            // shown.
            new ViewRoot(decor, Attributes).Attach();
        }
        public Context Context { get; }
        public View DecorView { get; }
        public WindowManagerLayoutParams Attributes { get; } = new WindowManagerLayoutParams(-1, -1);
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);
        public virtual void SetContentView(View view) => SetContentView(view, new ViewGroup.LayoutParams(-1, -1));
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params) { content.RemoveAllViews(); content.AddView(view, @params); }
        public virtual void SetContentView(int layoutResID) { content.RemoveAllViews(); LayoutInflater.Inflate(layoutResID, content, true); }
        public virtual void AddContentView(View view, ViewGroup.LayoutParams @params) => content.AddView(view, @params);
        public virtual View FindViewById(int id) => DecorView.FindViewById(id);
    }

    public enum WindowManagerTypes { FirstSubWindow = 1000, ApplicationPanel = 1000 }
    [Flags] public enum WindowManagerFlags { NotFocusable = 8, AltFocusableIm = 131072 }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams(int w, int h) : base(w, h) { }
        /// <summary>
        /// This stub ignores type, flags and format and keeps none of them, whereas Android's
        /// WindowManager.LayoutParams stores those fields.
        /// </summary>
        public WindowManagerLayoutParams(int w, int h, WindowManagerTypes type, WindowManagerFlags flags, Format format) : base(w, h) { }
        public GravityFlags Gravity;
        public int X, Y;
    }

    public interface IWindowManager : IViewManager { Display DefaultDisplay { get; } }

    public class Display : Java.Lang.Object
    {
        readonly Context context;
        internal Display(Context context) { this.context = context; }
        public void GetMetrics(DisplayMetrics outMetrics) => outMetrics.SetTo(context.Resources.DisplayMetrics);
    }

    public class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        readonly List<ViewRoot> roots = new List<ViewRoot>();
        public IList<View> Views => roots.Select(r => r.View).ToList();
        public Display DefaultDisplay => new Display(Android.App.Application.Context);
        public void AddView(View view, ViewGroup.LayoutParams @params)
        {
            if (view == null) throw new Java.Lang.IllegalArgumentException("view must not be null");
            if (!(@params is WindowManagerLayoutParams)) throw new Java.Lang.IllegalArgumentException("Params must be WindowManager.LayoutParams");
            if (roots.Any(r => r.View == view)) throw new Java.Lang.IllegalStateException("View " + view + " has already been added to the window manager.");
            view.LayoutParameters = @params;
            var root = new ViewRoot(view, @params);
            roots.Add(root);
            root.Attach();
        }
        public void RemoveView(View view)
        {
            var root = roots.FirstOrDefault(r => r.View == view) ?? throw new Java.Lang.IllegalArgumentException("View=" + view + " not attached to window manager");
            roots.Remove(root);
            root.Detach();
        }
    }

    public class InflateException : Java.Lang.RuntimeException { public InflateException(string message) : base(message) { } }

    // Builds views from the layout XML embedded in the assembly that owns the layout id.
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        const string SimpleListItem1 = "<TextView xmlns:android='http://schemas.android.com/apk/res/android' android:id='@android:id/text1' android:layout_width='match_parent' " +
            "android:layout_height='wrap_content' android:gravity='center_vertical' android:paddingLeft='16dp' android:paddingRight='16dp' android:minHeight='48dp' android:textSize='16sp'/>";

        protected LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        /// <summary>
        /// Each call gives a new inflater. In Android, from() returns the inflater service that the
        /// context holds.
        /// </summary>
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);

        public virtual View Inflate(int layoutId, ViewGroup root) => Inflate(layoutId, root, root != null);
        public virtual View Inflate(int layoutId, ViewGroup root, bool attachToRoot)
        {
            XElement el;
            if (layoutId == Android.Resource.Layout.SimpleListItem1) el = XElement.Parse(SimpleListItem1);
            else
            {
                var r = ResourceTable.Find(layoutId);
                el = (r.Type == "layout" ? ResourceTable.ReadXml(r.Assembly, "layout/" + r.Name + ".xml") : null)?.Root
                    ?? throw new Resources.NotFoundException("Resource ID #0x" + layoutId.ToString("x"));
            }
            if (el.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(el, root);
                return root;
            }
            var attrs = Attrs(el);
            var view = Create(el, attrs);
            ViewGroup.LayoutParams p = null;
            if (root != null)
            {
                p = root.GenerateLayoutParams(attrs);
                if (!attachToRoot) view.LayoutParameters = p;
            }
            if (view is ViewGroup g) InflateChildren(el, g);
            if (root != null && attachToRoot) { root.AddView(view, p); return root; }
            return view;
        }

        void InflateChildren(XElement el, ViewGroup parent)
        {
            foreach (var c in el.Elements())
            {
                var name = c.Name.LocalName;
                // A requestFocus tag is skipped, so no view gains focus from it. Android instead
                // requests focus on the enclosing view.
                if (name == "requestFocus") continue;
                if (name == "include")
                {
                    // Attributes on the include tag other than layout, such as an id or layout_
                    // sizes, are ignored here. Android applies them to the included root.
                    var id = ResourceTable.GetIdentifier(null, (string)c.Attribute("layout"), false);
                    Inflate(id, parent, true);
                    continue;
                }
                var attrs = Attrs(c);
                var view = Create(c, attrs);
                var p = parent.GenerateLayoutParams(attrs);
                if (view is ViewGroup g) InflateChildren(c, g);
                parent.AddView(view, p);
            }
        }

        static IAttributeSet Attrs(XElement el) => new XmlAttributeSet(el.Attributes().Where(a => !a.IsNamespaceDeclaration)
            .Select(a => new KeyValuePair<string, string>(a.Name.Namespace == A ? "android:" + a.Name.LocalName : a.Name.LocalName, a.Value)));

        View Create(XElement el, IAttributeSet attrs)
        {
            var name = el.Name.LocalName == "view" ? (string)el.Attribute("class") : el.Name.LocalName;
            var type = FindType(name) ?? throw new InflateException("Binary XML file: Error inflating class " + name);
            try { return (View)Activator.CreateInstance(type, Context, attrs); }
            catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(e.InnerException); throw; }
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            var candidates = new List<string>();
            if (!name.Contains('.')) candidates.AddRange(new[] { "Android.Widget." + name, "Android.Views." + name });
            else
            {
                candidates.Add(name);
                var n = name.Replace("android.view.", "android.views.").Replace("android.support.constraint.", "android.support.constraints.");
                candidates.Add(n);
                var simple = n.Substring(n.LastIndexOf('.') + 1);
                // An AppCompat class name maps to the platform widget with the same simple name,
                // where Android would build the AppCompat class itself.
                if (simple.StartsWith("AppCompat")) candidates.Add("Android.Widget." + simple.Substring(9));
            }
            var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } });
            foreach (var c in candidates)
            {
                t = all.FirstOrDefault(x => x.FullName == c && typeof(View).IsAssignableFrom(x))
                    ?? all.FirstOrDefault(x => string.Equals(x.FullName, c, StringComparison.OrdinalIgnoreCase) && typeof(View).IsAssignableFrom(x));
                if (t != null) return types[name] = t;
            }
            return null;
        }
    }
}
