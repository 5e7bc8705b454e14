// Stand-in for the Android platform: menus, action modes and the other small types of activity callbacks.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Views
{
    public interface IMenu : IJavaObject { int Size(); IMenuItem GetItem(int index); }
    public interface IMenuItem : IJavaObject { int ItemId { get; } }
    public interface IContextMenu : IMenu { }
    public interface IContextMenuContextMenuInfo : IJavaObject { }
    public enum ActionModeType { Primary = 0, Floating = 1 }

    public abstract class ActionMode : Java.Lang.Object
    {
        public interface ICallback : IJavaObject
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);
            bool OnCreateActionMode(ActionMode mode, IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
        public abstract void Finish();
    }

    public sealed class KeyboardShortcutGroup : Java.Lang.Object
    {
        public KeyboardShortcutGroup(string label) { Label = label; }
        public string Label { get; }
    }

    public sealed class SearchEvent : Java.Lang.Object { }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Android.Content.Context context) { }
        public virtual void Inflate(int menuRes, IMenu menu) { }
    }
}

namespace Android.Support.V7.View
{
    public abstract class ActionMode : Java.Lang.Object
    {
        public interface ICallback : IJavaObject
        {
            bool OnActionItemClicked(ActionMode mode, Android.Views.IMenuItem item);
            bool OnCreateActionMode(ActionMode mode, Android.Views.IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, Android.Views.IMenu menu);
        }
        public abstract void Finish();
    }
}
