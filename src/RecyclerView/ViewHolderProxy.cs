/*
 * Gives a RecyclerView view holder a strongly typed ItemView, so bind code can use the concrete
 * view without casting.
 */
using Android.Support.V7.Widget;
using Android.Views;

namespace Universal.Android.RecyclerView
{
    public class ViewHolderProxy<T> : global::Android.Support.V7.Widget.RecyclerView.ViewHolder where T : View
    {
        public new T ItemView
        {
            get
            {
                return (T)base.ItemView;
            }
            set
            {
                base.ItemView = value;
            }
        }

        public ViewHolderProxy(T view) : base(view)
        {}


    }
}
