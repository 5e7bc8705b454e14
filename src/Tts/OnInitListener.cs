namespace Universal.Android.Tts
{
   using global::Android.Speech.Tts;

   /// <summary>
   /// Listener for the end of a <see cref="TextToSpeech" /> engine's initialization: raises
   /// <see cref="Init" /> with the status the engine reports.
   /// </summary>
   /// <seealso cref="global::Android.Speech.Tts.TextToSpeech.IOnInitListener" />
   public class OnInitListener : Java.Lang.Object, TextToSpeech.IOnInitListener
   {
      #region Properties

      /// <summary>
      /// Notified once the engine is initialized, with Success or Error.
      /// </summary>
      public event OnInitDelegate Init;

      #endregion

      #region Methods

      /// <summary>
      /// Called by the engine when its initialization has completed.
      /// </summary>
      /// <param name="status">Success or Error.</param>
      public void OnInit(OperationResult status) => Init?.Invoke(status);

      #endregion

      #region Delegates

      public delegate void OnInitDelegate(OperationResult status);

      #endregion

   }//OnInitListener

}//Universal.Android.Tts
