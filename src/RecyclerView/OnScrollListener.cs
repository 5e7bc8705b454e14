namespace Universal.Android.RecyclerView
{
   using global::Android.Graphics;
   using global::Android.Support.V7.Widget;

   /// <summary>
   /// The <see cref="OnScrollListener"/> class is responsible for receiving notices that the <see cref="RecyclerView"/> 
   /// has been scrolled. These notifications will include both vertical and horizontal scrolling.
   /// </summary>
   public class OnScrollListener : RecyclerView.OnScrollListener
   {
      #region Properties

      /// <summary>
      /// Notifies when the scroll position of the <see cref="RecyclerView"/> is scrolled.
      /// </summary>
      public event OnScrolledDelegate Scrolled;

      /// <summary>
      /// Notifies when the scroll state of the <see cref="RecyclerView"/> changes.
      /// </summary>
      public event OnScrollStateChangedDelegate ScrollStateChanged;

      #endregion

      #region Delegates

      /// <summary>
      /// dx and dy are the deltas of this scroll step, not absolute offsets. Both are 0 when the
      /// layout changes without scrolling.
      /// </summary>
      public delegate void OnScrolledDelegate(RecyclerView recyclerView, int dx, int dy);

      /// <summary>
      /// newState carries RecyclerView's scroll state constants: idle, dragging or settling.
      /// </summary>
      public delegate void OnScrollStateChangedDelegate(RecyclerView recyclerView,
         int newState);

      #endregion

      #region Methods

      /// <summary>Callback method to be invoked when the RecyclerView has been scrolled.
      /// This will be called after the scroll has completed.
      /// </summary>
      /// <param name="recyclerView">The RecyclerView which scrolled.</param>
      /// <param name="dx">The amount of horizontal scroll.</param>
      /// <param name="dy">The amount of vertical scroll.</param>
      public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
      {
         // The base call runs first, so a subclass that overrides again keeps this order if it
         // calls base.
         base.OnScrolled(recyclerView, dx, dy);
         Scrolled?.Invoke(recyclerView, dx, dy);
      }

      /// <summary>
      /// Callback method to be invoked when RecyclerView's scroll state changes.
      /// </summary>
      /// <param name="recyclerView">The RecyclerView instance.</param>
      /// <param name="newState">The new scroll state of RecyclerView.</param>
      public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
      {
         base.OnScrollStateChanged(recyclerView, newState);
         ScrollStateChanged?.Invoke(recyclerView, newState);
      }

      #endregion
   }//OnScrollListener

}//Universal.Android.RecyclerView
