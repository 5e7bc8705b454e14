/*
 * Turns RecyclerView scroll callbacks into C# events, so a listener can be attached without
 * subclassing.
 */
using Android.Support.V7.Widget;

namespace Universal.Android.RecyclerView
{
    public class OnScrollListenerProxy : global::Android.Support.V7.Widget.RecyclerView.OnScrollListener
    {
        public delegate void OnScrolledDelegate(global::Android.Support.V7.Widget.RecyclerView recyclerView, int dx, int dy);
        public event OnScrolledDelegate Scrolled;

        public delegate void OnScrollStateChangedDelegate(global::Android.Support.V7.Widget.RecyclerView recyclerView, int newState);
        public event OnScrollStateChangedDelegate ScrollStateChanged;

        public override void OnScrolled(global::Android.Support.V7.Widget.RecyclerView recyclerView, int dx, int dy)
        {
            // The base handler runs before subscribers; with no subscribers the null-conditional
            // call does nothing.
            base.OnScrolled(recyclerView, dx, dy);
            Scrolled?.Invoke(recyclerView, dx, dy);
        }
        public override void OnScrollStateChanged(global::Android.Support.V7.Widget.RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
            // newState is the raw integer scroll state that RecyclerView reports, passed through
            // unchanged.
            ScrollStateChanged?.Invoke(recyclerView, newState);
        }
    }
}
