using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Messages
{
    /// <summary>
    /// True when a thread has unread messages, so the unread badge shows.
    /// </summary>
    public class UnreadMessagesVisibleNonZeroConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is int count && count > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
