// Stand-in for the Android platform: support FragmentActivity, Fragment, DialogFragment, FragmentManager, ActivityCompat, ContextCompat.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    public class TaskStackBuilder : Java.Lang.Object { }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager fragments;
        public FragmentActivity() { }
        public virtual FragmentManager SupportFragmentManager => fragments ??= new FragmentManager(this);

        public virtual void OnAttachFragment(Fragment fragment) { }
        protected virtual void OnResumeFragments() => SupportFragmentManager.MoveTo(Fragment.Resumed);
        public virtual Java.Lang.Object OnRetainCustomNonConfigurationInstance() => null;
        protected virtual bool OnPrepareOptionsPanel(View view, IMenu menu) => OnPrepareOptionsMenu(menu);
        public override bool OnPreparePanel(int featureId, View view, IMenu menu) => featureId != 0 || OnPrepareOptionsPanel(view, menu);
        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); SupportFragmentManager.MoveTo(Fragment.Created); }
        protected override void OnStart() { base.OnStart(); SupportFragmentManager.MoveTo(Fragment.ActivityCreated); SupportFragmentManager.MoveTo(Fragment.Started); }
        protected override void OnPostResume() { base.OnPostResume(); OnResumeFragments(); }
        protected override void OnPause() { base.OnPause(); SupportFragmentManager.MoveTo(Fragment.Started); }
        protected override void OnStop() { base.OnStop(); SupportFragmentManager.MoveTo(Fragment.ActivityCreated); }
        protected override void OnDestroy() { base.OnDestroy(); SupportFragmentManager.MoveTo(Fragment.Initializing); }
    }

    public class Fragment : Java.Lang.Object
    {
        internal const int Initializing = 0, Created = 1, ActivityCreated = 2, Started = 3, Resumed = 4;
        internal int state;
        public Fragment() { }

        public FragmentActivity Activity { get; internal set; }
        public FragmentManager FragmentManager { get; internal set; }
        public string Tag { get; internal set; }
        public View View { get; private set; }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState) => LayoutInflater.From(Activity);

        internal void MoveTo(int target)
        {
            while (state < target)
            {
                switch (++state)
                {
                    // Reaching Created only notifies the activity; unlike on Android, the fragment
                    // gets no attach or create callback.
                    case Created: Activity.OnAttachFragment(this); break;
                    case ActivityCreated:
                        // Callbacks always get a null bundle and the view is made with no
                        // container, so saved state is never restored.
                        View = OnCreateView(OnGetLayoutInflater(null), null, null);
                        OnActivityCreated(null);
                        break;
                    case Started: OnStart(); break;
                    case Resumed: OnResume(); break;
                }
            }
            while (state > target)
            {
                switch (state--)
                {
                    case Resumed: OnPause(); break;
                    case Started: OnStop(); break;
                    case ActivityCreated: OnDestroyView(); View = null; break;
                    case Created: OnDestroy(); break;
                }
            }
        }
    }

    public class DialogFragment : Fragment, IDialogInterfaceOnDismissListener, IDialogInterfaceOnCancelListener
    {
        bool dismissed = true;
        public DialogFragment() { }
        public Android.App.Dialog Dialog { get; private set; }
        public bool ShowsDialog { get; set; } = true;

        public virtual Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) => new Android.App.Dialog(Activity);
        public override LayoutInflater OnGetLayoutInflater(Bundle savedInstanceState)
        {
            if (ShowsDialog && Dialog == null)
            {
                Dialog = OnCreateDialog(savedInstanceState);
                Dialog.SetOnCancelListener(this);
                Dialog.SetOnDismissListener(this);
            }
            return base.OnGetLayoutInflater(savedInstanceState);
        }
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (Dialog != null && View != null) Dialog.SetContentView(View);
        }
        public override void OnStart() { base.OnStart(); Dialog?.Show(); }
        public override void OnStop() { base.OnStop(); Dialog?.Hide(); }
        public override void OnDestroyView()
        {
            base.OnDestroyView();
            var d = Dialog;
            Dialog = null;
            if (d != null) { d.SetOnDismissListener(null); d.Dismiss(); }
        }

        public virtual void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }
        public virtual void Dismiss()
        {
            if (dismissed) return;
            dismissed = true;
            FragmentManager?.BeginTransaction().Remove(this).Commit();
        }
        public virtual void OnCancel(IDialogInterface dialog) { }
        public virtual void OnDismiss(IDialogInterface dialog) => Dismiss();
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        internal readonly List<Fragment> added = new();
        int state;
        internal FragmentManager(FragmentActivity activity) { this.activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentByTag(string tag) => added.LastOrDefault(f => f.Tag == tag);

        internal void MoveTo(int target) { state = target; foreach (var f in added.ToList()) f.MoveTo(target); }

        internal void Apply(List<(bool Add, Fragment Fragment)> ops)
        {
            foreach (var (add, f) in ops)
            {
                if (add)
                {
                    if (added.Contains(f)) throw new Java.Lang.IllegalStateException("Fragment already added: " + f);
                    f.Activity = activity; f.FragmentManager = this;
                    added.Add(f);
                    f.MoveTo(state);
                }
                else if (added.Remove(f))
                {
                    f.MoveTo(Fragment.Initializing);
                    f.Activity = null; f.FragmentManager = null;
                }
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<(bool Add, Fragment Fragment)> ops = new();
        bool committed;
        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Add(Fragment fragment, string tag)
        {
            if (fragment.Tag != null && tag != null && fragment.Tag != tag) throw new Java.Lang.IllegalStateException("Can't change tag of fragment " + fragment);
            fragment.Tag = tag ?? fragment.Tag;
            ops.Add((true, fragment));
            return this;
        }
        public FragmentTransaction Remove(Fragment fragment) { ops.Add((false, fragment)); return this; }
        public int Commit()
        {
            if (committed) throw new Java.Lang.IllegalStateException("commit already called");
            committed = true;
            // The operations run at once during Commit, whereas Android applies a commit later on
            // the main thread; with no back stack the result is -1.
            manager.Apply(ops);
            return -1;
        }
    }

    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id, context.Theme);
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id, context.Theme).ToArgb();
    }
}
