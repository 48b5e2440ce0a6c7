/*
 * An observable list tagged with a Key for grouped display. Items are copied into the underlying
 * list at construction, so no change events are raised for them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanveria.Forms.Helpers
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
                this.Items.Add(item);
        }
    }
}
