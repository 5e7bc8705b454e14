/*
 * Contracts for on/off controls and for views that report a new position, with event arguments
 * that carry the new toggle state or the X and Y coordinates as floats.
 */
using System;

namespace Universal.Common.Forms
{
    public interface IToggle
    {
        event EventHandler<ToggleChangedEventArgs> ToggleChanged;
        bool Toggled { get; set; }
        void Toggle();
    }

    public class ToggleChangedEventArgs : EventArgs
    {
        public bool Toggled { get; }

        public ToggleChangedEventArgs(bool toggled)
        {
            Toggled = toggled;
        }
    }

    public interface IPositionChangedObservable
    {
        event EventHandler<PositionChangedEventArgs> PositionChanged;
    }

    public class PositionChangedEventArgs : EventArgs
    {
        public float X { get; }
        public float Y { get; }

        public PositionChangedEventArgs(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
