using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace OBDAVIO
{
    /// <summary>
    /// The observable collection the trees and lists bind to.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        public ObservableCollectionEx()
        {
        }

        public ObservableCollectionEx(IEnumerable<T> items) : base(items)
        {
        }

        /// <summary>
        /// Reorders the items in place by key, ascending (stable), so bound views follow.
        /// </summary>
        public void Sort<TKey>(Func<T, TKey> keySelector)
        {
            Reorder(this.OrderBy(keySelector).ToList());
        }

        public void SortDescending<TKey>(Func<T, TKey> keySelector)
        {
            Reorder(this.OrderByDescending(keySelector).ToList());
        }

        private void Reorder(List<T> sorted)
        {
            for (int i = 0; i < sorted.Count; i++)
            {
                int from = IndexOf(sorted[i], i);
                if (from != i)
                    Move(from, i);
            }
        }

        private int IndexOf(T item, int start)
        {
            for (int i = start; i < Count; i++)
                if (EqualityComparer<T>.Default.Equals(this[i], item))
                    return i;
            return -1;
        }
    }
}
