/*
 * An abstract list adapter over any IEnumerable. Subclasses supply GetView, while the indexer and
 * Count read the sequence each time they are asked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;

namespace Universal.Android.Widget
{
    public abstract class EnumerableAdapter<T>
        : BaseAdapter<T>
    {
        #region Attributes

        private IEnumerable<T> mItems;

        #endregion Attributes

        #region Properties

        /// <summary>
        /// ElementAt walks the sequence unless it is a list, and throws ArgumentOutOfRangeException
        /// for a position outside it.
        /// </summary>
        public override T this[int position] { get => this.mItems.ElementAt(position); }

        /// <summary>
        /// Counted on every call, so a source collection changed in place reports its new length.
        /// </summary>
        public override int Count { get => this.mItems.Count(); }

        #endregion Properties

        #region Constructors

        public EnumerableAdapter()
            : base()
        {
            this.mItems = new List<T>();
        }

        public EnumerableAdapter(
            IEnumerable<T> items
        ) : base()
        {
            this.mItems = items;
        }

        #endregion Constructors

        #region Methods

        public override long GetItemId(
            int position
        )
        {
            // The id is the position, so an item's id changes when it moves.
            return position;
        }

        #endregion Methods
    }
}
