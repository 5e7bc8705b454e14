/*
 * Walks a ViewGroup's view tree in three ways: direct children by index, every descendant
 * depth-first with each parent yielded before its own subtree, and the first view of a given type.
 * The walks are lazy, so children are read from the live ViewGroup while enumeration runs.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace Universal.Android.Extensions
{
    public static class ViewGroupExtensions
    {
        public static IEnumerable<View> EnumerateChildren(this ViewGroup ViewGroup)
        {
            for (int i = 0; i < ViewGroup.ChildCount; i++)
            {
                yield return ViewGroup.GetChildAt(i);
            }
        }

        public static IEnumerable<View> EnumerateDescendants(this ViewGroup ViewGroup)
        {
            foreach (var item in ViewGroup.EnumerateChildren())
            {
                yield return item;

                if (item is ViewGroup)
                {
                    foreach (var view in (item as ViewGroup).EnumerateDescendants())
                    {
                        yield return view;
                    }
                }
            }
        }

        public static T FindViewByType<T>(this ViewGroup ViewGroup) where T : View
        {
            // The group itself counts as a match before any descendant is searched. FirstOrDefault
            // gives null when nothing matches.
            if (typeof(T).IsAssignableFrom(ViewGroup.GetType()))
            {
                return (T)(object)ViewGroup;
            }
            else
            {
                return ViewGroup.EnumerateDescendants().OfType<T>().FirstOrDefault();
            }
        }
    }
}
