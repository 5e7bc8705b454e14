/*
 * Exception that names the permissions an operation needs, both in its message and as the
 * Permissions array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Universal.Android
{
    public class PermissionsRequiredException : Exception
    {
        public string[] Permissions { get; protected set; }

        /// <summary>
        /// The permissions sequence is enumerated twice, once for the message and once for the
        /// array, so it must yield the same items each time.
        /// </summary>
        public PermissionsRequiredException(IEnumerable<string> permissions) : base($"Operation requires the following permission(s) to be executed: {string.Join(", ", permissions)}.")
        {
            Permissions = permissions.ToArray();
        }
        public PermissionsRequiredException(IEnumerable<string> permissions, Exception innerException) : base($"Operation requires the following permission(s) to be executed: {string.Join(", ", permissions)}.", innerException)
        {
            Permissions = permissions.ToArray();
        }
    }
}
