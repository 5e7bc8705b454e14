/*
 * Lifecycle contract that lets a host hand a controller its context and then drive creation,
 * attach, detach and teardown of its view.
 */
using Android.Content;
using Android.Views;

namespace Universal.Android.App
{
    public interface IViewController
    {
        View View { get; }

        void OnSetContext(Context context);

        void OnCreateView();

        void OnViewAdded();

        void OnViewRemoved();

        void OnDestroyView();

    }
}
