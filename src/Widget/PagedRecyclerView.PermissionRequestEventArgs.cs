/*
 * Event data for asking a host to request runtime permissions. It carries the permission names,
 * copied into an array, and a callback to run after a grant, which does nothing by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Universal.Android.Widget
{
    public class PermissionRequestEventArgs : EventArgs
    {
        public string[] Permissions { get; protected set; }

        public Action OnGrantCallback { get; protected set; }

        public PermissionRequestEventArgs(IEnumerable<string> permissions) : this(permissions, () => { }) { }

        public PermissionRequestEventArgs(IEnumerable<string> permissions, Action onGrantCallback)
        {
            Permissions = permissions.ToArray();
            OnGrantCallback = onGrantCallback;
        }
    }
}
