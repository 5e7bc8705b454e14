namespace Universal.Android
{
   using global::Android.Graphics;
   using global::Android.Views;

   /// <summary>
   /// Receives the changes of a surface through <see cref="ISurfaceHolderCallback" /> and raises
   /// <see cref="OnSurfaceCreated" /> once the surface exists and can be drawn on.
   /// </summary>
   /// <seealso cref="global::Android.Views.ISurfaceHolderCallback" />
   public class SurfaceHolderCallback : Java.Lang.Object, ISurfaceHolderCallback
   {
      #region Properties

      /// <summary>
      /// Occurs when the surface is first created.
      /// </summary>
      public event OnSurfaceCreatedDelegate OnSurfaceCreated;

      #endregion

      #region Methods

      public void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height)
      {
      }

      public void SurfaceCreated(ISurfaceHolder holder) => OnSurfaceCreated?.Invoke(holder);

      public void SurfaceDestroyed(ISurfaceHolder holder)
      {
      }

      #endregion

      #region Delegates

      /// <summary>
      /// Handlers get the holder of the new surface, to lock its canvas and draw.
      /// </summary>
      public delegate void OnSurfaceCreatedDelegate(ISurfaceHolder holder);

      #endregion

   }//SurfaceHolderCallback

}//Universal.Android
