using System;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.System
{
	/// <summary>
	/// System event generated after receiving an app system command which was sent by the server.
	/// </summary>
	public class SystemCommand
	{
        

		/// <summary>
		/// Code used to let the app know to send an error report.
		/// </summary>
		public const string CODE_SENDERRORREPORT = "SER";

        /// <summary>
		/// Code used to let the app know to reinitialize its databases and subscriptions.
		/// </summary>
        public const string CODE_REINITIALIZE = "REINIT";

        /// <summary>
		/// Code used to let the app know to reinitialize a network and the metadata related to it.
		/// </summary>
        public const string CODE_REINITIALIZENEETORK = "REINITNET";
        
        /// <summary>
		/// Code used to let the app know to reinitialize the users on a network
		/// </summary>
        public const string CODE_REINITUSERS = "REINITUSERS";

        /// <summary>
		/// Code used to let the app know to reinitialize a channel and subscription to it.
		/// </summary>
        public const string CODE_REINITCHANNEL = "REINITCHANNEL";

        /// <summary>
		/// Code used to let the app know to re-enable notifications.
		/// </summary>
        public const string CODE_ENABLE_NOTIFICATIONS = "ENABLENOTIFICATIONS";

		/// <summary>
		/// The user id of the user who the command is indended for.
		/// </summary>
		public string UserId { get; }

		/// <summary>
		/// The command in the message.
		/// </summary>
		public string Command { get; }

		/// <summary>
		/// A parameter send along with the message.
		/// </summary>
		public string Parameter { get; }

		/// <summary>
		/// Returns true if the message is too old, otherwise false
		/// </summary>
		public bool IsExpired { get; }

		/// <summary>
		/// Creates a new instance of SystemCommand.
		/// </summary>
		/// <param name="userId">The user id of the user the command is indended for.</param>
		/// <param name="command">The command to be executed.</param>
		/// <param name="parameter">A parameter for the command.</param>
		/// <param name="isExpired">Flag indicating if the message is expired.</param>
		public SystemCommand(string userId, string command, string parameter, bool isExpired)
		{
			UserId = userId;
			Command = command;
			Parameter = parameter;
			IsExpired = isExpired;
		}

		/// <summary>
		/// Maps the SystemCommandResponse object to SystemCommand.
		/// </summary>
		/// <param name="response">The response object to get the data from.</param>
		/// <returns>The payload data as SystemCommand</returns>
		public static SystemCommand FromResponse(SystemCommandResponse response)
		{
			long oneDayTicks = new DateTime(response.Content.TimeSentTicks).AddDays(1).Ticks;

			bool isExpired = oneDayTicks < DateTime.Now.Ticks;

			return new SystemCommand(response.Content.UserId, response.Content.Command, response.Content.Parameter, isExpired);
		}
	}
}
