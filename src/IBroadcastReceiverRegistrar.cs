/*
 * Contract for an object that can register and unregister its broadcast receiver on demand.
 */
namespace Universal.Android
{
    public interface IBroadcastReceiverRegistrar
    {
        void RegisterReceiver();

        void UnregisterReceiver();
    }
}
