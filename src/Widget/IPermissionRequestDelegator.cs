/*
 * Contract for a widget that exposes a settable handler for permission request events.
 */
using System;

namespace Universal.Android.Widget
{
    public interface IPermissionRequestDelegator
    {
        EventHandler<PermissionRequestEventArgs> PermissionRequestHandler { get; set; }
    }

}
