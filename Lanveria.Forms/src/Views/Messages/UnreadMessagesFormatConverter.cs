using System;
using System.Globalization;
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Messages
{
    /// <summary>
    /// The unread count as the badge shows it: the number, or "99+" above 99.
    /// </summary>
    public class UnreadMessagesFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var count = value is int unread ? unread : 0;

            return count > 99 ? "99+" : count.ToString(culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
