namespace Universal.Android
{
   using System.Collections.Generic;
   using System.Linq;
   using global::Android.Widget;

   /// <summary>
   ///    Represents an adapter for a given enumerable.
   /// </summary>
   /// <typeparam name="T">The enumerable's element type.</typeparam>
   /// <seealso cref="global::Android.Widget.IAdapter" />
   /// <seealso cref="global::Android.Widget.IListAdapter" />
   /// <seealso cref="global::Android.Widget.IWrapperListAdapter" />
   public abstract class EnumerableAdapter<T> : BaseAdapter<T>
   {
      #region Instance variables

      /// <summary>
      /// The enumerable is stored as given, not copied, so later changes to the source show
      /// through. Count and indexing enumerate it on every call.
      /// </summary>
      private IEnumerable<T> mItems;

      #endregion

      #region Inherited members

      /// <summary>
      /// Gets the element at the specified index.
      /// </summary>
      /// <value>
      /// The element.
      /// </value>
      public override T this[int position] => mItems.ElementAt(position);

      /// <summary>
      /// Gets the number of elements.
      /// </summary>
      /// <value>
      /// The count.
      /// </value>
      public override int Count => mItems.Count();

      /// <summary>
      /// Get the row id associated with the specified position in the list.
      /// </summary>
      /// <returns>
      /// The id of the item at the specified position.
      /// </returns>
      /// <param name="position">The position of the item within the adapter's data set
      /// whose row id we want.</param>
      public override long GetItemId(int position) => position;

      #endregion

      #region Constructors

      /// <summary>
      ///    Initializes a new instance of the <see cref="EnumerableAdapter{T}" /> class.
      /// </summary>
      public EnumerableAdapter() { mItems = new List<T>(); }

      /// <summary>
      ///    Initializes a new instance of the <see cref="EnumerableAdapter{T}" /> class.
      /// </summary>
      /// <param name="items">The items.</param>
      public EnumerableAdapter(IEnumerable<T> items) { mItems = items; }

      #endregion

   }//EnumerableAdapter

}//Universal.Android
