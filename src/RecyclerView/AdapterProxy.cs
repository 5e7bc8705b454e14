/*
 * Lets a RecyclerView adapter be built from two delegates instead of a subclass. The creator
 * delegate makes typed view holders, and the binder delegate fills one, given the whole item
 * sequence and a position.
 */
using System.Collections.Generic;
using System.Linq;

using Android.Support.V7.Widget;
using Android.Views;

namespace Universal.Android.RecyclerView
{
    public class AdapterProxy<TViewHolder, TItem> : global::Android.Support.V7.Widget.RecyclerView.Adapter where TViewHolder : global::Android.Support.V7.Widget.RecyclerView.ViewHolder
    {
        public delegate void OnBindViewHolderDelegate(TViewHolder holder, IEnumerable<TItem> items, int position);
        public delegate TViewHolder OnCreateViewHolderDelegate(ViewGroup parent, int viewType);

        protected OnBindViewHolderDelegate mViewHolderBinder;
        protected OnCreateViewHolderDelegate mViewHolderCreator;


        public IEnumerable<TItem> Items
        {
            get;
            set;
        }

        public override int ItemCount
        {
            get
            {
                // Count() enumerates Items on every call unless the sequence is a collection.
                // Replacing Items does not notify the RecyclerView, so callers must report the
                // change themselves.
                return Items.Count();
            }
        }
        
        public AdapterProxy(IEnumerable<TItem> items, OnBindViewHolderDelegate viewHolderBinder, OnCreateViewHolderDelegate viewHolderCreator)
        {
            Items = items;

            mViewHolderBinder = viewHolderBinder;
            mViewHolderCreator = viewHolderCreator;
        }


        public override void OnBindViewHolder(global::Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
        {
            // The binder receives the full sequence and must index into it itself; the cast holds
            // because every holder comes from the creator delegate.
            mViewHolderBinder((TViewHolder)holder, Items, position);
        }
        public override global::Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            return mViewHolderCreator(parent, viewType);
        }


    }
}
