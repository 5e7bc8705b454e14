/*
 * An Exception subclass that takes only a message.
 */
using System;

namespace Universal.Common
{
    public class InitializationException : Exception
    {
        public InitializationException(string message) : base(message) { }
    }
}
