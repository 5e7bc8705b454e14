// Stand-in for the Android platform: menus, action modes and the other small types of activity callbacks.
using Android.Runtime;

namespace Android.Views
{
    public interface IMenu : IJavaObject { }
    public interface IMenuItem : IJavaObject { }
    public interface IContextMenu : IMenu { }
    public interface IContextMenuContextMenuInfo : IJavaObject { }
    public enum ActionModeType { Primary = 0 }

    public abstract class ActionMode : Java.Lang.Object
    {
        public interface ICallback : IJavaObject { }
    }

    public sealed class KeyboardShortcutGroup : Java.Lang.Object { }

    public sealed class SearchEvent : Java.Lang.Object { }

    public class MenuInflater : Java.Lang.Object
    {
        /// <summary>
        /// Ignores the context and offers no Inflate, so no menu can be filled from a resource.
        /// </summary>
        public MenuInflater(Android.Content.Context context) { }
    }
}

namespace Android.Support.V7.View
{
    public abstract class ActionMode : Java.Lang.Object
    {
        public interface ICallback : IJavaObject { }
    }
}
