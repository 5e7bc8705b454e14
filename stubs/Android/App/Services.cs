// Stand-in for the Android platform: NotificationManager (keeps channels), Service, PreferenceActivity.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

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
            if (channels.TryGetValue(channel.Id, out var old)) { old.Name = channel.Name; old.Description = channel.Description ?? old.Description; return; }
            channels[channel.Id] = channel;
        }
        public NotificationChannel GetNotificationChannel(string channelId) => channels.TryGetValue(channelId, out var c) ? c : null;
        public IList<NotificationChannel> NotificationChannels => channels.Values.ToList();
        public void DeleteNotificationChannel(string channelId) => channels.Remove(channelId);
    }

    public abstract class Service : ContextWrapper
    {
        protected Service() : base(Application.Context) { }
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
    }
}

namespace Android.Preferences
{
    public abstract class PreferenceActivity : Android.App.Activity { }
}
