/*
 * Contract for settings that can be saved and that raise OnSave for listeners.
 */
using System;

namespace Universal.Android
{
    public interface ISettings
    {
        event EventHandler<System.EventArgs> OnSave;

        void Save();
    }
}
