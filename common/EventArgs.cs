/*
 * Carries one value of any type to the handlers of a standard .NET event.
 */
using System;

namespace Universal.Common
{
    public class EventArgs<T> : EventArgs
    {
        public T Value { get; }

        public EventArgs(T value)
        {
            Value = value;
        }
    }
}
