/*
 * Broadcast receiver that forwards each received broadcast to the BroadcastReceived event; with no
 * subscribers, the broadcast is ignored.
 */
using Android.Content;

namespace Universal.Android
{
    public class BroadcastReceiverProxy : BroadcastReceiver
    {
        public delegate void OnReceiveDelegate(Context context, Intent intent);
        public event OnReceiveDelegate BroadcastReceived;

        public override void OnReceive(Context context, Intent intent) => BroadcastReceived?.Invoke(context, intent);
    }
}
