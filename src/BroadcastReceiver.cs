namespace Universal.Android
{
   using global::Android.Content;

   /// <summary>
   /// Base class for code that will receive intents sent by
   /// <see cref="M:Android.Content.Context.RegisterReceiver(Android.Content.BroadcastReceiver,Android.Content.IntentFilter)" />.
   /// </summary>
   /// <seealso cref="global::Android.Content.BroadcastReceiver" />
   public class BroadcastReceiver : global::Android.Content.BroadcastReceiver
   {
      #region Properties

      /// <summary>
      ///    Occurs whenever a broadcast is received.
      ///    This is where you should put most of your code.
      /// </summary>
      public event OnReceiveDelegate BroadcastReceived;

      #endregion

      #region Methods

      /// <summary>
      ///    Passes the received event, to provide a common way for clients to respond
      ///    to the event.
      /// </summary>
      /// <param name="context">The Context in which the receiver is running.</param>
      /// <param name="intent">The Intent being received.</param>
      public override void OnReceive(Context context, Intent intent) => BroadcastReceived?.Invoke(context, intent);

      #endregion

      #region Delegates

      /// <summary>
      /// The delegate has the same shape as OnReceive, so handlers receive exactly the framework's
      /// context and intent.
      /// </summary>
      public delegate void OnReceiveDelegate(Context context, Intent intent);

      #endregion

   }//BroadcastReceiver

}//Universal.Android
