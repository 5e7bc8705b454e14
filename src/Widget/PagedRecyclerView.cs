/*
 * Horizontal RecyclerView that shows a list of views as full-size pages and snaps to the nearest
 * page when a touch lifts. Its own adapter is installed in Initialize and cannot be replaced, so
 * callers fill GetAdapter().Views. ForceSmoothScrollBy keeps issuing smooth scrolls from
 * ScrollChange until the covered distance reaches the requested one on an axis.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;

namespace Universal.Android.Widget
{
    using RecyclerView = global::Android.Support.V7.Widget.RecyclerView;

    public class PagedRecyclerView : RecyclerView
    {
        public PagedRecyclerView(IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer) { }
        public PagedRecyclerView(Context context) : base(context) { Initialize(context, null, 0, 0); }
        public PagedRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(context, attrs, 0, 0); }
        public PagedRecyclerView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Initialize(context, attrs, defStyleAttr, 0); }

        private void Initialize(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            this.SetLayoutManager(new LinearLayoutManager(this.Context) { Orientation = LinearLayoutManager.Horizontal });
            // Goes through base because this class's SetAdapter override throws.
            base.SetAdapter(new Adapter(this.Context));
            this.VerticalScrollBarEnabled = false;
            this.HorizontalScrollBarEnabled = false;

            this.Touch += (sender, eventArgs) =>
            {
                // Touches are unhandled unless a snap is started on Up, so RecyclerView keeps its
                // own handling.
                eventArgs.Handled = false;
                if (eventArgs.Event.Action == MotionEventActions.Up)
                {
                    var currentOffset = this.ComputeHorizontalScrollOffset();
                    var pageSize = this.ComputeHorizontalScrollExtent();
                    // For example, with a page size of 1000, an offset of 2700 is 700 into its
                    // page; past half a page, it scrolls +300 to 3000. An offset of 2300 instead
                    // scrolls -300 back to 2000.
                    var distanceIntoPage = pageSize == 0 ? 0 : currentOffset % pageSize;

                    var toScroll = 0;
                    if (distanceIntoPage > pageSize / 2)
                    {
                        toScroll = pageSize - distanceIntoPage;
                    }
                    else toScroll = 0 - distanceIntoPage;

                    this.SmoothScrollBy(toScroll, 0);

                    if (toScroll != 0)
                    {
                        // Only a snap that actually moves consumes the Up.
                        eventArgs.Handled = true;
                    }
                }
            };
        }

        /// <summary>
        /// Sums the scroll deltas reported by ScrollChange. Once either axis has covered its
        /// requested distance the handler removes itself; otherwise it scrolls by what is left.
        /// </summary>
        public void ForceSmoothScrollBy(int dx, int dy)
        {
            int totalX = 0;
            int totalY = 0;
            EventHandler<ScrollChangeEventArgs> scrollChangeDelegate = null;
            scrollChangeDelegate = (sender, eventArgs) =>
            {
                totalX += eventArgs.ScrollX - eventArgs.OldScrollX;
                totalY += eventArgs.ScrollY - eventArgs.OldScrollY;

                if (Math.Abs(totalX) >= Math.Abs(dx) || Math.Abs(totalY) >= Math.Abs(dy))
                {
                    this.ScrollChange -= scrollChangeDelegate;
                }
                else
                {
                    // The distance still remaining; dx and dy stay the whole distance.
                    var remainingX = dx - totalX;
                    var remainingY = dy - totalY;

                    SmoothScrollBy(remainingX, remainingY);
                }
            };
            this.ScrollChange += scrollChangeDelegate;
            this.SmoothScrollBy(dx, dy);
        }

        new public Adapter GetAdapter()
        {
            return (Adapter)base.GetAdapter();
        }

        /// <summary>
        /// Always throws, so the adapter built in Initialize stays the only one.
        /// </summary>
        public override void SetAdapter(RecyclerView.Adapter adapter) { throw new NotSupportedException(); }


        public class Adapter : RecyclerView.Adapter
        {
            public Context Context { get; protected set; }
            /// <summary>
            /// Pages in order; ItemCount follows this list.
            /// </summary>
            public List<View> Views { get; set; }
            
            public Adapter(Context context)
            {
                this.Context = context;
                this.Views = new List<View>();
            }

            public override int ItemCount => Views.Count;

            /// <summary>
            /// Moves the page view into the holder's container for this position.
            /// </summary>
            public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
            {
                var parent = (ViewGroup)holder.ItemView;
                // Holders are recycled, so the old page is removed to leave exactly one child, and the
                // new page is taken out of the holder that showed it before.
                parent.RemoveAllViews();
                (Views.ElementAt(position).Parent as ViewGroup)?.RemoveView(Views.ElementAt(position));
                parent.AddView(Views.ElementAt(position));
            }

            public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                // Each holder is an empty full-size LinearLayout that receives one page in
                // OnBindViewHolder.
                return new ViewHolder(new LinearLayout(this.Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) });
            }
        }

        public class ViewHolder : RecyclerView.ViewHolder
        {
            public ViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

            public ViewHolder(View itemView) : base(itemView) { }
        }
    }

}
