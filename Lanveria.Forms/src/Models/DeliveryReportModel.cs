/*
 * Turns a channel message state, handle and time into a delivery row with a name, status and
 * timestamp, plus derived display text, status glyph and colour. The derived properties are
 * recomputed from the stored ones on every read.
 */
using Lanveria.Forms.Models.Enum;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using System;
using Xamarin.Forms;

namespace Lanveria.Forms.Models {
    public class DeliveryReportModel : BaseModel {
        public DeliveryReportModel()
        {

        }
        
        public DeliveryReportModel(ChannelMessageState state, string handle, DateTime timeEffected) 
        {
            Name = handle;
            Date = timeEffected;

            // Only Read, Delivered and Sent are mapped, and any other state leaves DeliveryStatus
            // at its default value.
            switch (state)
            {
                case ChannelMessageState.Read:
                    DeliveryStatus = DeliveryStatus.Read;
                    break;
                case ChannelMessageState.Delivered:
                    DeliveryStatus = DeliveryStatus.Delivered;
                    break;
                case ChannelMessageState.Sent:
                    DeliveryStatus = DeliveryStatus.Sent;
                    break;
            }
        }

        public string Name { get; set; }

        public DeliveryStatus DeliveryStatus { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// DateTime.MinValue, which the parameterless constructor leaves in Date, shows as an empty
        /// string.
        /// </summary>
        public string DisplayDate =>
            Date == DateTime.MinValue ? string.Empty :
               $"{Date.ToShortDateString()} {Date.ToShortTimeString()}";

        /// <summary>
        /// Sent gets one glyph and every other status gets the other.
        /// </summary>
        public string DeliveryStatusIndicator =>
            DeliveryStatus == DeliveryStatus.Sent ?
                "\uf12c" : "\uf12d";

        /// <summary>
        /// Both colours are looked up in the running application's resource dictionary on every
        /// read.
        /// </summary>
        public Color DeliveryColor =>
            DeliveryStatus == default(DeliveryStatus) ?
                (Color)Xamarin.Forms.Application.Current.Resources["SuccessColor"] :
                (Color)Xamarin.Forms.Application.Current.Resources["TextPlaceHolderColor"];
    }
}
