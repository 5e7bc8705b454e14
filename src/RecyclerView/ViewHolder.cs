namespace Universal.Android.RecyclerView
{
   using global::Android.Support.V7.Widget;
   using global::Android.Views;

   /// <summary>
   /// A ViewHolder describes an item view and metadata about its place within the RecyclerView.
   /// </summary>
   /// <typeparam name="T">The type of the item view.</typeparam>
   public class ViewHolder<T> : RecyclerView.ViewHolder where T : View
   {
      #region Properties

      /// <summary>
      ///    The View that represents this ViewHolder's item.
      ///    This View is returned from
      ///    <see cref="M:Android.Support.V7.Widget.RecyclerView.Adapter.OnCreateViewHolder(Android.Views.ViewGroup,System.Int32)" />
      ///    .
      /// </summary>
      public new T ItemView
      {
         // The cast throws InvalidCastException if ItemView was replaced with a view that is not a
         // T.
         get { return (T)base.ItemView; }
         // The view given to the constructor is typed T, so the getter's cast holds unless the
         // setter is bypassed.
         set { base.ItemView = value; }
      }

      #endregion

      #region Constructors

      /// <summary>
      ///    Initializes a new instance of the <see cref="ViewHolder{T}" /> class.
      /// </summary>
      /// <param name="view">The view this view holder represents.</param>
      public ViewHolder(T view) : base(view) { }

      #endregion

   }//RecyclerView.ViewHolder

}//Universal.Android.RecyclerView
