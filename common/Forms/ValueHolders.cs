/*
 * Contracts for controls that hold a value and raise ValueChanged; the generic form hides the
 * untyped Value behind a typed one.
 */
using System;

namespace Universal.Common.Forms
{
    public interface IValueChangedObservable
    {
        event EventHandler ValueChanged;
    }

    public interface IValueHolder : IValueChangedObservable
    {
        object Value { get; set; }
    }

    public interface IValueHolder<T> : IValueHolder
    {
        new T Value { get; set; }
    }

    public enum Trilean
    {
        False,
        True,
        Indeterminate
    }
}
