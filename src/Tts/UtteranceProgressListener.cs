namespace Universal.Android.Tts
{
   using global::Android.Speech.Tts;
   using System;

   /// <summary>
   /// An abstract class that is used by the <see cref="TextToSpeech" /> class. Clients
   /// can extend this class and override the methods of interest, and then call
   /// <see cref="M:Android.Speech.Tts.TextToSpeech.SetOnUtteranceProgressListener(Android.Speech.Tts.UtteranceProgressListener)" /> with their
   /// extension. There is no need to call the methods on this class directly.
   ///
   /// This currently serves as a replacement for the <see cref="M:Android.Speech.Tts.TextToSpeech.IOnUtteranceCompletedListener.OnUtteranceCompleted(System.String)" />.
   /// After a deprecation period, there are plans to deprecate
   /// <see cref="M:Android.Speech.Tts.TextToSpeech.IOnUtteranceCompletedListener.OnUtteranceCompleted(System.String)" />.
   /// New clients are encouraged to use this class instead.
   /// </summary>
   /// <seealso cref="global::Android.Speech.Tts.UtteranceProgressListener" />
   /// <seealso cref="Java.Lang.Object" />
   public class UtteranceProgressListener : global::Android.Speech.Tts.UtteranceProgressListener
   {
      #region Properties

      /// <summary>
      /// Notified when an utterance has been completed successfully. This will
      /// be called exactly once per utterance.
      /// </summary>
      public event OnDoneDelegate Done;

      /// <summary>
      /// Notified when an error has occurred during processing of an utterance.
      /// </summary>
      public event OnErrorDelegate Error;

      /// <summary>
      /// Notified when an utterance has started to be processed.
      /// </summary>
      public event OnStartDelegate Started;

      #endregion

      #region Methods

      /// <summary>
      /// Called when an utterance has been synthesized to a file or spoken by
      /// the synthesis engine.The call originates from the synthesis engine's
      /// thread.
      /// </summary>
      /// <param name="utteranceId">
      /// The utterance ID of the utterance.
      /// </param>
      public override void OnDone(string utteranceId) => Done?.Invoke(utteranceId);

      /// <summary>
      /// Called when an error has occurred during processing of an utterance
      /// by the synthesis engine.
      /// </summary>
      /// <param name="utteranceId">
      /// The utterance ID of the utterance.
      /// </param>
      public override void OnError(string utteranceId) => Error?.Invoke(utteranceId);

      /// <summary>
      /// Called when an utterance "starts" as perceived by the caller. This means
      /// audio corresponding to the utterance is now
      /// being played, or a synthesis request is being
      /// processed and about to being streamed to a file (in the
      /// case of synthesis to file.
      ///
      /// The playback (or synthesis) might have actually started slightly before
      /// onStart is called.On Android, audio is queued up in the audio subsystem,
      /// and might already contain some amount of previously synthesized utterance
      /// when the client request arrives.
      /// </summary>
      /// <param name="utteranceId">
      /// the utterance ID of the utterance.
      /// </param>
      public override void OnStart(string utteranceId) => Started?.Invoke(utteranceId);

      #endregion

      #region Delegates

      /// <summary>
      /// Each delegate takes only the utterance ID. The order is Started, then Done or Error for
      /// each utterance.
      /// </summary>
      public delegate void OnDoneDelegate(string utteranceId);

      public delegate void OnErrorDelegate(string utteranceId);

      public delegate void OnStartDelegate(string utteranceId);

      #endregion

   }//UtteranceProgressListener

}//Universal.Android.Tts
