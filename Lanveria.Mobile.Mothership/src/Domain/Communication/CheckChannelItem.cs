/*
 * Holds a server channel id with an expiry time, both set only inside the class.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
  public class CheckChannelItem
    {
        public string ServerChannelId { get; private set; }
        public DateTime Expiry { get; private set; }
    }
}
