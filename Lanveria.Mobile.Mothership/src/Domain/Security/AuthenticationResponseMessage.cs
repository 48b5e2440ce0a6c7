using System.Collections.Generic;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
	public class AuthenticationResponseMessage : ResponseMessageBase
	{
		/// <summary>
		/// Entrypoint into the response payload.
		/// </summary>
		[JsonProperty("payload")]
		public AuthenticationResponseContent Content { get; set; }

		/// <summary>
		/// The response content.
		/// </summary>
		public class AuthenticationResponseContent
		{
			/// <summary>
			/// The minimum version, below which this install won't be able to respond, and the user should upgrade.
			/// </summary>
			[JsonProperty("min_version")]
			public string MinVersion { get; set; }

			[JsonProperty("app_version")]
			public string AvailableVersion { get; set; }

			/// <summary>
			/// The token to use to authenticate all consequtive requests to the mothership.
			/// </summary>
			[JsonProperty("api_token")]
			public string ApiToken { get; set; }

			/// <summary>
			/// First name of the user.
			/// </summary>
			[JsonProperty("first_name")]
			public string FirstName { get; set; }

			/// <summary>
			/// Last name of the user.
			/// </summary>
			[JsonProperty("surname")]
			public string LastName { get; set; }

			/// <summary>
			/// User id of the user.
			/// </summary>
			[JsonProperty("user_id")]
			public string UserId { get; set; }

			/// <summary>
			/// The database unlock key in encrypted format
			/// </summary>
			[JsonProperty("db_local_key")]
			public string DatabaseKey { get; set; }

            /// <summary>
            /// The channel group id to join.
            /// </summary>
            [JsonProperty("cnl_mplex_id")]
            public string ChannelGroupId { get; set; }

			/// <summary>
			/// The publish token for the PubNub server.
			/// </summary>
			[JsonProperty("pn_pub_token")]
			public string PubNubPublishToken { get; set; }

			/// <summary>
			/// The subscription token for the PubNub server.
			/// </summary>
			[JsonProperty("pn_sub_token")]
			public string PubNubSubscriptionToken { get; set; }

			/// <summary>
			/// Array of networks on the user profile.
			/// </summary>
			[JsonProperty("networks")]
			public AuthenticationNetwork[] Networks { get; set; }
			
			/// <summary>
			/// Array of channels on the user profile.
			/// </summary>
			[JsonProperty("channels")]
			public AuthenticationResponseChannel[] Channels { get; set; }

            [JsonProperty("channel_groups")]
            public string[] ChannelGroups { get; set; }

            public class AuthenticationNetwork
			{
				/// <summary>
				/// The id of the network.
				/// </summary>
				[JsonProperty("net_id")]
				public string NetworkId { get; set; }

				/// <summary>
				/// The name of the network.
				/// </summary>
				[JsonProperty("net_name")]
				public string NetworkName { get; set; }

				/// <summary>
				/// The network-specific access token
				/// </summary>
				[JsonProperty("net_access_token")]
				public string NetworkAccessToken { get; set; }

				/// <summary>
				/// The network-specific server PublicKey, Base64 encoded
				/// </summary>
				[JsonProperty("kpax_enc_public_key")]
				public string NetworkServerPublicKey { get; set; }

				/// <summary>
				/// A binary bitmap representing the network-specific permissions of the user.
				/// </summary>
				[JsonProperty("net_permissions")]
				public int? NetPermissions { get; set; }

				/// <summary>
				/// Version of the branding on the network.
				/// </summary>
				[JsonProperty("net_branding_revision")]
				public int? BrandingRevision { get; set; }

				/// <summary>
				/// Represents the delivery report group limit for the network.
				/// </summary>
				[JsonProperty("grp_report_limit")]
				public int? GroupDeliveryReportLimit { get; set; }

				/// <summary>
				/// Represents the features enabled on the network.
				/// </summary>
				[JsonProperty("features")]
				public List<string> PreviewFeatures { get; set; }
			}

			public class AuthenticationResponseChannel
			{	
				/// <summary>
				/// Id of the channel the user is on.
				/// </summary>
				[JsonProperty("cnl_id")]
				public string ChannelId { get; set; }

				/// <summary>
				/// Name of the channel the user is on.
				/// </summary>
				[JsonProperty("cnl_name")]
				public string ChannelName { get; set; }

				/// <summary>
				/// The base64-encoded public key for encrypting and verifying messages on this channel.
				/// </summary>
				[JsonProperty("cnl_enc_public_key")]
				public string PublicKey { get; set; }

				/// <summary>
				/// The base64-encoded private key for decrypting and signing messages on this channel.
				/// </summary>
				[JsonProperty("cnl_enc_private_key")]
				public string PrivateKey { get; set; }

				/// <summary>
				/// The channelKeyVersion.
				/// </summary>
				[JsonProperty("cnl_enc_key_ver")]
				public string ChannelEncryptionKeyVersion { get; set; }

				/// <summary>
				/// The id of the network the channel belongs to.
				/// </summary>
				[JsonProperty("net_id")]
				public string NetworkId { get; set; }
			}
		}
	}
}
