using System;
using System.Globalization;
using Lanveria.Forms.Resources.Localization;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Config;
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Messages
{
    /// <summary>
    /// A thread's last message time: the time of day for today (12 or 24 hour, as the user set),
    /// "Yesterday" for yesterday, the date for older messages.
    /// </summary>
    public class MessagesDateConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime date) || date == DateTime.MinValue)
            {
                return string.Empty;
            }

            if (date.Date == DateTime.Now.Date)
            {
                return date.ToString(Ioc.Get<AppConfigRepository>().GetDisplay12HourClock() ? "h:mm tt" : "HH:mm");
            }

            if (date.Date == DateTime.Now.Date.AddDays(-1))
            {
                return AppResource.Models_MessageThreadModel_DisplayDateYesterday;
            }

            return date.ToString("d MMM yyyy");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
