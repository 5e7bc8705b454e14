// Stand-in for the Android platform: NotificationManager (keeps channels), Service, PreferenceActivity.
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public enum NotificationImportance { Default = 3, High = 4 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, Java.Lang.ICharSequence name, NotificationImportance importance) { Id = id; Name = name?.ToString(); Importance = importance; }
        public string Id { get; }
        public string Name { get; set; }
        public string Description { get; set; }
        public NotificationImportance Importance { get; set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> channels = new();
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            // Re-creating an existing id here never changes its importance; the platform also
            // accepts a lower importance if the user has not changed the channel.
            if (channels.TryGetValue(channel.Id, out var old)) { old.Name = channel.Name; old.Description = channel.Description ?? old.Description; return; }
            channels[channel.Id] = channel;
        }
        public NotificationChannel GetNotificationChannel(string channelId) => channels.TryGetValue(channelId, out var c) ? c : null;
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() : base(Application.Context) { }
        public abstract IBinder OnBind(Intent intent);
    }
}

namespace Android.Preferences
{
    public abstract class PreferenceActivity : Android.App.Activity { }
}
