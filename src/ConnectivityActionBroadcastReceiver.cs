/*
 * Reads the extras of a connectivity-change broadcast and raises ConnectivityEventReceived with
 * them as typed arguments.
 */
using Android.Content;
using Android.Net;

namespace Universal.Android
{
    public class ConnectivityActionBroadcastReceiver : BroadcastReceiver
    {        
        public delegate void OnReceiveDelegate(bool noConnectivity, NetworkInfo networkInfo, NetworkInfo otherNetworkInfo, string reason, bool failover);
        public event OnReceiveDelegate ConnectivityEventReceived;

        public override void OnReceive(Context context, Intent intent)
        {
            // A missing boolean extra defaults to false, so its absence reads as connectivity
            // present and no failover.
            var noConnectivity = intent.GetBooleanExtra("noConnectivity", false);
            // An absent extra comes back as null, and the cast passes that null through to
            // subscribers.
            var networkInfo = (NetworkInfo)intent.GetParcelableExtra("networkInfo");
            var otherNetworkInfo = (NetworkInfo)intent.GetParcelableExtra("otherNetwork");
            var reason = intent.GetStringExtra("reason");
            var failover = intent.GetBooleanExtra("isFailover", false);

            ConnectivityEventReceived?.Invoke(noConnectivity, networkInfo, otherNetworkInfo, reason, failover);
        }
    }
}
