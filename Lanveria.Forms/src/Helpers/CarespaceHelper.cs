/*
 * Chooses a channel's display colour. With more than one carespace, it uses the colour of the
 * carespace whose Id equals the channel's NetworkId. Otherwise it derives a colour from the
 * channel header text. A missing carespace list, a null header and any exception are reported to
 * Sentry, and failures fall back to a colour derived from the word Unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Forms.Models.Shared;
using Lanveria.Mobile.Mothership.Application;
using Sentry;
using Sentry.Protocol;
using Xamarin.Forms;
using Lanveria.XamarinForms.Controls.Helpers;

namespace Lanveria.Forms.Helpers
{
    public static class CarespaceHelper
    {
        public static Color ThreadColor(List<CarespaceFilterModel> Carespaces,ChannelMenuChannelModel x)
        {
            try
            {
                if (Carespaces.IsNullOrEmpty())
                {
                    SentrySdk.CaptureMessage("Carespace NULL ERROR   ChannelId " + x.ChannelId + "NetworkId" + x.NetworkId + "ServerChannelID" + x.ServerChannelId, SentryLevel.Error);
                    return "Unknown".StringToHslColor(0.6, 0.6);
                }
                
                if (x.ChannelHeader.IsNull())
                {
                    SentrySdk.CaptureMessage("ChannelHeader NULL ERROR   ChannelId " + x.ChannelId, SentryLevel.Info);
                }

                // Exactly one carespace takes the header-derived branch, so its own colour is not
                // used.
                return Carespaces.Count > 1 ? Carespaces.FirstOrDefault(y => y.Id == x.NetworkId).CareSpaceColor : x.ChannelHeader.StringToHslColor(0.6, 0.6);

            }
            catch (Exception e)
            {
                SentrySdk.CaptureException(e);
                SentrySdk.CaptureException(e.InnerException);
            }
            // Reached only after an exception has been caught, because every path through the try
            // returns.
            return "Unknown".StringToHslColor(0.6,0.6);
         
        }
    }
}
