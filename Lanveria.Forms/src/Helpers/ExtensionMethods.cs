using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lanveria.Forms
{
    /// <summary>
    /// Lives in the root namespace so every Lanveria.Forms.* file sees it without a using, and it
    /// is found before the controls library's object extensions of the same names.
    /// </summary>
    public static class ExtensionMethods
    {
        public static bool IsNull(this object value)
        {
            return value == null;
        }

        public static bool IsNotNull(this object value)
        {
            return value != null;
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNotNullOrEmpty(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items != null && items.Any();
        }

        public static string AsString(this Enum value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Inserts the item before the first element that the comparison puts after it, so a list
        /// kept in the comparison's order stays in it; equal elements keep the new item after them.
        /// </summary>
        public static void AddSorted<T>(this ObservableCollection<T> collection, T item, Comparison<T> comparison)
        {
            for (var i = 0; i < collection.Count; i++)
            {
                if (comparison(item, collection[i]) < 0)
                {
                    collection.Insert(i, item);
                    return;
                }
            }
            collection.Add(item);
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        public static string ReplaceAt(this string value, int index, int length, string replacement)
        {
            return value.Remove(index, length).Insert(index, replacement);
        }

        public static int? IndexAt<T>(this IEnumerable<T> items, Func<T, bool> predicate)
        {
            var index = 0;
            foreach (var item in items)
            {
                if (predicate(item))
                {
                    return index;
                }
                index++;
            }
            return null;
        }

        public static DateTime EpochToDateTime(this long value)
        {
            return Lanveria.Mobile.Mothership.Helpers.DateTimeHelper.UnixTimestampToDateTimeLong(value);
        }
    }
}
