/*
 * JSON request body carrying a sender user id under the key sender_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
	public class ClearMessageActivityRequest
	{
		[JsonProperty("sender_id")]
		public string SenderUserId { get; set; }
	}
}
