namespace Universal.Android.RecyclerView
{
   using global::Android.Support.V7.Widget;
   using global::Android.Views;
   using System.Collections.Generic;
   using System.Linq;

   /// <summary>
   /// Represents an adapter that can be used with a RecyclerView.
   /// </summary>
   public class Adapter<TViewHolder, TItem> : RecyclerView.Adapter where TViewHolder : RecyclerView.ViewHolder
   {
      /// <summary>
      ///    The delegate that binds items to view holders.
      /// </summary>
      protected OnBindViewHolderDelegate mViewHolderBinder;

      /// <summary>
      ///    The delegate that creates new view holders.
      /// </summary>
      protected OnCreateViewHolderDelegate mViewHolderCreator;

      /// <summary>
      ///    Gets or sets the items this adapter displays.
      /// </summary>
      /// <value>
      ///    The items.
      /// </value>
      public IEnumerable<TItem> Items { get; set; }

      /// <summary>
      ///    Gets the number of items in the enumeration.
      /// </summary>
      /// <value>
      ///    The count.
      /// </value>
      public override int ItemCount => Items.Count();

      /// <summary>
      ///    OnBindViewHolderDelegate
      /// </summary>
      /// <param name="holder">The currently processed view holder.</param>
      /// <param name="items">All items.</param>
      /// <param name="position">The current position.</param>
      public delegate void OnBindViewHolderDelegate(TViewHolder holder, IEnumerable<TItem> items, int position);

      /// <summary>
      /// Delegate for creating new view holder instances.
      /// </summary>
      public delegate TViewHolder OnCreateViewHolderDelegate(ViewGroup parent, int viewType);

      /// <summary>
      ///    Initializes a new instance of the <see cref="Adapter{TViewHolder, TItem}" /> class.
      /// </summary>
      /// <param name="items">The enumerable.</param>
      /// <param name="viewHolderBinder">The view holder binder.</param>
      /// <param name="viewHolderCreator">The view holder creator.</param>
      public Adapter(IEnumerable<TItem> items,
                     OnBindViewHolderDelegate viewHolderBinder,
                     OnCreateViewHolderDelegate viewHolderCreator)
      {
         // The delegates are not null-checked here. A null binder or creator throws when
         // RecyclerView first calls the adapter.
         Items = items;
         mViewHolderBinder = viewHolderBinder;
         mViewHolderCreator = viewHolderCreator;
      }

      /// <summary>
      ///    Called by RecyclerView to display the data at the specified position.
      ///    This method should update the contents of the
      ///    <see cref="P:Android.Support.V7.Widget.RecyclerView.ViewHolder.ItemView" />
      ///    to reflect the item
      ///    at the given position.
      /// </summary>
      /// <param name="holder">
      ///    The view holder which should be updated to represent the
      ///    contents of the item at the given position in the data set.
      /// </param>
      /// <param name="position">The position of the item within the adapter's data set.</param>
      public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
      {
         // The cast assumes every holder came from mViewHolderCreator. A holder of another type
         // throws InvalidCastException.
         mViewHolderBinder((TViewHolder)holder, Items, position);
      }

      /// <summary>
      ///    Called when RecyclerView needs a new
      ///    <see cref="T:Android.Support.V7.Widget.RecyclerView.ViewHolder" />
      ///    of the given type to represent
      ///    an item.
      ///    <para>
      ///       This new ViewHolder should be constructed with a new View that can represent the items
      ///       of the given type. You can either create a new View manually or inflate it from an XML
      ///       layout file.
      ///    </para>
      ///    <para>
      ///       The new ViewHolder will be used to display items of the adapter using
      ///       <see cref="M:Android.Support.V7.Widget.RecyclerView.Adapter.OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder,System.Int32,System.Collections.Generic.IList{Android.Runtime.Object})" />
      ///       . Since it will be reused to
      ///       display different items in the data set, it is a good idea to cache references to sub views
      ///       of the View to avoid unnecessary
      ///       <see cref="M:Android.Views.View.FindViewById(System.Int32)" />
      ///       calls.
      ///    </para>
      /// </summary>
      /// <param name="parent">
      ///    The ViewGroup into which the new View will be added after it is bound to
      ///    an adapter position.
      /// </param>
      /// <param name="viewType">
      ///    The view type of the new View.
      /// </param>
      /// <returns>
      ///    A new ViewHolder that holds a View of the given view type.
      /// </returns>
      public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent,
         int viewType)
      {
         // The view type is passed through unchanged. This adapter does not override
         // GetItemViewType, so it is always 0 unless a subclass overrides it.
         return mViewHolderCreator(parent, viewType);
      }

   }//RecyclerView.Adapter

}//Universal.Android.RecyclerView
