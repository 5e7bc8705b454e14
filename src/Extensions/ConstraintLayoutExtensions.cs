/*
 * Gives a ConstraintLayout and each of its direct children a generated view id when they have
 * none, and leaves existing ids unchanged. Deeper descendants are not visited.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Provider;
using Android.Support.Constraints;
using Android.Views;
using Universal.Common.Forms;

namespace Universal.Android.Extensions
{
    public static class ConstraintLayoutExtensions
    {
        public static void EnsureIds(this ConstraintLayout ConstraintLayout)
        {
            if (ConstraintLayout.Id == View.NoId)
            {
                ConstraintLayout.Id = View.GenerateViewId();
            }

            foreach (var view in ConstraintLayout.EnumerateChildren())
            {
                if (view.Id == View.NoId)
                {
                    view.Id = View.GenerateViewId();
                }
            }
        }
    }
}
