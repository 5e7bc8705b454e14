/*
 * A horizontally swiped page container that combines a PagedRecyclerView with a PageIndicatorView,
 * both inflated from a layout. Pages are kept in a local list; every add or remove copies that
 * list into the recycler's adapter and resets the indicator count. Scrolling updates the
 * indicators from the recycler's horizontal offset and extent. The current page and scroll
 * distances treat one extent as one page width. FindViewById also searches the page views
 * themselves, because they are held in the list and may not be in this view's hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Runtime;
using Android.Util;

using Android.Support.V4.Content;
using Android.Support.Constraints;
using Android.Views;
using Android.Widget;

using Universal.Common;
using Universal.Common.Extensions;

namespace Universal.Android.Widget
{
    public class SwipeViewPager : ConstraintLayout
    {
        protected PageIndicatorView PageIndicators { get; set; }

        protected PagedRecyclerView RecyclerView { get; set; }

        /// <summary>
        /// The list of pages that the rest of the class works from. The adapter's list is a copy
        /// rebuilt by NotifyComponents.
        /// </summary>
        protected List<global::Android.Views.View> Views { get; set; }

        public IEnumerable<global::Android.Views.View> Pages
        {
            get
            {
                // The read-only wrapper blocks changes through Pages but still reflects later
                // additions and removals.
                return Views.AsReadOnly();
            }
        }

        public global::Android.Views.View CurrentPage
        {
            get
            {
                if(RecyclerView.ComputeHorizontalScrollExtent() != 0)
                {
                    // Integer division rounds down. With an extent of 1000 and an offset of 2100,
                    // mid-swipe, the index is 2. An extent of 0, as before layout, makes the
                    // getter return null instead.
                    var currentPageIndex = RecyclerView.ComputeHorizontalScrollOffset() / RecyclerView.ComputeHorizontalScrollExtent();
                    if(currentPageIndex < Views.Count)
                    {
                        return Views[currentPageIndex];
                    }
                    else
                    {
                        // The offset points past the last page in the list, for example after
                        // pages were removed while scrolled far right.
                        throw new IndexOutOfRangeException();
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        public int CurrentPageIndex
        {
            get
            {
                // CurrentPage is recomputed on every read. When it is null, IndexOf normally gives
                // -1.
                return Views.IndexOf(CurrentPage);
            }
        }

        public SwipeViewPager(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public SwipeViewPager(Context context) : base(context)
        {
            Initialize(context, null, 0, 0);
        }

        public SwipeViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context, attrs, 0, 0);
        }

        public SwipeViewPager(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context, attrs, defStyleAttr, 0);
        }

        void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Views = new List<global::Android.Views.View>();

            LayoutInflater.FromContext(Context).Inflate(Resource.Layout.swipe_view_pager, this, true);

            PageIndicators = FindViewById<PageIndicatorView>(Resource.Id.PageIndicatorView);
            RecyclerView = FindViewById<PagedRecyclerView>(Resource.Id.PagedRecyclerView);

            RecyclerView.ScrollChange += (object sender, View.ScrollChangeEventArgs eventArgs) =>
            {
                PageIndicators.UpdateIndicators(RecyclerView.ComputeHorizontalScrollOffset(), RecyclerView.ComputeHorizontalScrollExtent());
            };
        }

        public virtual void AddPage(int layoutResourceId)
        {
            // Inflated with this view as parent only to get layout parameters, without attaching;
            // the view reaches the screen through the adapter.
            AddPage(LayoutInflater.FromContext(Context).Inflate(layoutResourceId, this, false));
        }

        public virtual void AddPage(global::Android.Views.View view)
        {
            Views.Add(view);
            NotifyComponents();
        }

        public virtual void AddPages(params int[] layoutResourceIds)
        {
            AddPages(layoutResourceIds.Select(x => LayoutInflater.FromContext(Context).Inflate(x, this, false)).ToArray());
        }

        public virtual void AddPages(params global::Android.Views.View[] views)
        {
            Views.AddRange(views);
            NotifyComponents();
        }

        public virtual void RemovePage(global::Android.Views.View view)
        {
            Views.Remove(view);
            NotifyComponents();
        }

        public virtual void ScrollToPreviousPage()
        {
            // On the first page, or when no page index is known, this falls back to scrolling left
            // by one extent and leaves the edge to the recycler.
            if (CurrentPageIndex - 1 >= 0)
            {
                ScrollTo(CurrentPageIndex - 1);
            }
            else
            {
                RecyclerView.SmoothScrollBy(-RecyclerView.ComputeHorizontalScrollExtent(), 0);
            }
        }

        public virtual void ScrollToNextPage()
        {
            // On the last page, or when no page index is known, this scrolls right by one extent
            // instead.
            if (CurrentPageIndex + 1 < Views.Count)
            {
                ScrollTo(CurrentPageIndex + 1);
            }
            else
            {
                RecyclerView.SmoothScrollBy(RecyclerView.ComputeHorizontalScrollExtent(), 0);
            }
        }

        public virtual void ScrollTo(global::Android.Views.View view)
        {
            ScrollTo(Views.IndexOf(view));
        }

        public virtual void ScrollTo(int position)
        {
            // Distance is the target page's start minus the current offset. With an extent of
            // 1000, an offset of 1000 and position 3, the pager scrolls 2000 pixels right.
            int distance = (position * RecyclerView.ComputeHorizontalScrollExtent()) - RecyclerView.ComputeHorizontalScrollOffset();
            RecyclerView.ForceSmoothScrollBy(distance, 0);
        }

        protected virtual void NotifyComponents()
        {
            // The adapter's list is rebuilt completely and fully invalidated, so the order of
            // pages always matches Views.
            RecyclerView.GetAdapter().Views.Clear();
            RecyclerView.GetAdapter().Views.AddRange(Views);
            RecyclerView.GetAdapter().NotifyDataSetChanged();

            // The count is set before the indicators are updated, so the update works with the new
            // number of pages.
            PageIndicators.Count = Views.Count;
            PageIndicators.UpdateIndicators(RecyclerView.ComputeHorizontalScrollOffset(), RecyclerView.ComputeHorizontalScrollExtent());
        }

        /// <summary>
        /// Because this method hides rather than overrides the base method, the page search only
        /// happens when it is called through a SwipeViewPager reference. This view's own hierarchy
        /// is searched first, then each page in list order; the first match wins, and null means no
        /// match.
        /// </summary>
        public new global::Android.Views.View FindViewById(int id)
        {
            var result = base.FindViewById(id);
            if(result != null)
            {
                return result;
            }
            else
            {
                foreach(var page in Pages)
                {
                    result = page.FindViewById(id);
                    if(result != null)
                    {
                        return result;
                    }
                }
                return result;
            }
        }

        public new T FindViewById<T>(int id) where T:global::Android.Views.View
        {
            T result = base.FindViewById<T>(id);
            if(result != null)
            {
                return result;
            }
            else
            {
                foreach(var page in Pages)
                {
                    result = page.FindViewById<T>(id);
                    if(result != null)
                    {
                        return result;
                    }
                }
                return result;
            }
        }
    }
}
