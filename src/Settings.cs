/*
 * Settings base whose Save only raises OnSave, leaving persistence to subscribers.
 */
using System;

namespace Universal.Android
{    
    public abstract class Settings : ISettings
    {
        public event EventHandler<EventArgs> OnSave;

        public void Save() => OnSave?.Invoke(this, new EventArgs());
    }
}
