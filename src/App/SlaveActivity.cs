/*
 * Pairs a SlaveActivity object registered in the static Instances map with the activity the
 * platform creates: OnCreate reads the intent's "instance" extra, takes and removes the matching
 * entry, points its Instance at the new activity and passes it to BindEvents.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Universal.Android.App
{
    [ActivityAttribute]
    public class SlaveActivity : Activity
    {
        public static Dictionary<string, SlaveActivity> Instances = new Dictionary<string, SlaveActivity>();

        public SlaveActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            var id = this.Intent.GetStringExtra("instance");

            if (id != null && Instances.ContainsKey(id))
            {
                var activity = Instances[id];
                // The entry is removed on first use, so a later activity created with the same id,
                // such as a recreated one, finds nothing and stays unbound.
                Instances.Remove(id);

                if (activity != null)
                {
                    activity.Instance = this;
                    this.BindEvents(activity);
                }
            }

            // base.OnCreate runs after the lookup and BindEvents, and also runs when the id is
            // missing or has no entry.
            base.OnCreate(savedInstanceState);
        }
    }
}
