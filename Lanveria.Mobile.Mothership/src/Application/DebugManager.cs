/*
 * Handles remote system commands and builds and uploads diagnostic archives. Start subscribes
 * Handler to SystemCommand events and fills the handler list, and Stop unsubscribes it. Handler
 * drops expired commands and commands for another user, then passes the parameter to the first
 * registered handler whose Command matches. GenerateMetaInformation assembles a plain-text report
 * of platform data, networks, network users, channels with their stored time tokens, and app
 * settings. SubmitDiagnostics and SubmitLog each ask the server for an upload URL, zip their
 * content in memory, PUT the bytes to that URL and return whether the upload succeeded.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Logging;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.PushNotifications;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.System;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Images;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;
using Lanveria.Mobile.Mothership.Infrastructure.SystemCommands;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Application
{
	public class DebugManager : SystemServiceBase
	{
		private readonly EventBus _eventBus;
		private readonly ApiClient _apiClient;
		private readonly AppConfigRepository _appConfigRepository;
		private readonly SecurityContext _securityContext;
		private readonly PlatformFileSystem _platformFileSystem;
		private readonly PlatformInfo _platformInfo;
		private readonly ChannelManager _channelManager;

		/// <summary>
		/// Filled by AddSystemHandlers from Start; Handler takes the first entry whose Command
		/// matches, so registration order decides which handler wins if two share a command.
		/// </summary>
		private List<SystemCommandHandler> _systemCommandHandlers = new List<SystemCommandHandler>();

		public DebugManager(EventBus eventBus, ApiClient apiClient, AppConfigRepository appConfigRepository, SecurityContext securityContext, PlatformFileSystem platformFileSystem, PlatformInfo platformInfo, ChannelManager channelManager)
		{
			_eventBus = eventBus;
			_apiClient = apiClient;
			_appConfigRepository = appConfigRepository;
			_securityContext = securityContext;
			_platformFileSystem = platformFileSystem;
			_platformInfo = platformInfo;
			_channelManager = channelManager;
		}

		public override void Start()
		{
			_eventBus.Subscribe<SystemCommand>(Handler);
			AddSystemHandlers();

			base.Start();
		}

		public override void Stop()
		{
			_eventBus.Unsubscribe<SystemCommand>(Handler);

			base.Stop();
		}

		private void Handler(SystemCommand systemCommand)
		{
			// Expired commands, and commands whose UserId differs from the one in the security
			// context, are ignored without logging.
			if (systemCommand.IsExpired)
				return;

			if (systemCommand.UserId != _securityContext.UserId)
				return;

			// An unknown command makes FirstOrDefault return null, and the null-conditional call
			// then drops it silently.
			var handler = _systemCommandHandlers.FirstOrDefault(cmd => cmd.Command == systemCommand.Command);
			handler?.Handle(systemCommand.Parameter);
		}

		/// <summary>
		/// Two nested try blocks give two fallbacks: a failure while gathering data keeps the
		/// sections already written and appends a failure note, and a failure outside that returns
		/// a fixed message instead. Either way the method returns a string and does not throw.
		/// </summary>
		public string GenerateMetaInformation()
		{
			try
			{
				var stringBuilder = new StringBuilder();

				try
				{
					stringBuilder.AppendLine($"Generating diagnostic report at {DateTime.Now}");

					stringBuilder.AppendLine($"LocalUser:{_securityContext.UserId}");
					stringBuilder.AppendLine($"Platform Type:{_platformInfo.GetPlatformType()}");
					stringBuilder.AppendLine($"Version:{_platformInfo.GetPlatformVersion()}");

					stringBuilder.AppendLine("ExtraInfo:");
					stringBuilder.AppendLine(_platformInfo.GetPlatformDetails());
					stringBuilder.AppendLine();
					stringBuilder.AppendLine(_platformInfo.GetAppMetaInformation());
					stringBuilder.AppendLine();

					stringBuilder.AppendLine("1. Networks");
					// The same networks list is reused in section 2, so the users are listed for
					// exactly the networks printed here.
					var networks = Ioc.Get<NetworkRepository>().GetAll();
					networks.ForEach(n => stringBuilder.AppendLine(n.NetworkId));
					stringBuilder.AppendLine();

					stringBuilder.AppendLine("2. Network Users");
					var networkUserRepository = Ioc.Get<NetworkUserRepository>();

					foreach (var network in networks)
					{
						stringBuilder.AppendLine($"Network:{network.NetworkId}");
						stringBuilder.AppendLine("UserId,HasHandle,HasIdentity");

						// Each user line follows the header above: UserId, whether the user has a
						// handle, and whether the user has an identity.
						foreach (var networkUser in networkUserRepository.GetAll(network.NetworkId))
							stringBuilder.AppendLine($"{networkUser.UserId}, {networkUser.HasHandle()}, {networkUser.HasIdentity()}");
					}

					var pubnubChannelTimeTokenRepo = Ioc.Get<PubNubChannelTimeTokenRepository>();

					stringBuilder.AppendLine();
					stringBuilder.AppendLine("3. Private Messages");
					// Each channel line is ServerChannelId, State, IsMuted and the last retrieval
					// time token, which is 0 when none is stored.
					foreach (var channel in Ioc.Get<PrivateMessageChannelRepository>().GetAll())
						stringBuilder.AppendLine($"{channel.ServerChannelId},{channel.State},{channel.IsMuted},{GetTimeToken(pubnubChannelTimeTokenRepo, channel.ServerChannelId)}");

					stringBuilder.AppendLine();
					stringBuilder.AppendLine("4. Private Groups");
					foreach (var channel in Ioc.Get<PrivateGroupChannelRepository>().GetAll())
						stringBuilder.AppendLine($"{channel.ServerChannelId},{channel.State},{channel.IsMuted},{GetTimeToken(pubnubChannelTimeTokenRepo, channel.ServerChannelId)}");

					stringBuilder.AppendLine();
					stringBuilder.AppendLine("5. Patient Groups");
					// Patient group lines add channel.Flag before the time token.
					foreach (var channel in Ioc.Get<PatientGroupChannelRepository>().GetAll())
						stringBuilder.AppendLine($"{channel.ServerChannelId},{channel.State},{channel.IsMuted},{channel.Flag},{GetTimeToken(pubnubChannelTimeTokenRepo, channel.ServerChannelId)}");

					stringBuilder.AppendLine("6. App settings");
					stringBuilder.AppendLine(GetAppSettingsList());

					return stringBuilder.ToString();
				}
				catch (Exception)
				{
					stringBuilder.Append("Failed to complete generating log metadata");
					return stringBuilder.ToString();
				}
			}
			catch
			{
				return "Failed to generate any log metadata";
			}
		}

		/// <summary>
		/// Returns an empty string if the repository resolves to null. If a getter throws, the
		/// error is logged and the lines gathered so far are still returned.
		/// </summary>
		private string GetAppSettingsList()
		{
			var builder = new StringBuilder();

			try
			{
				var appConfig = Ioc.Get<AppConfigRepository>();
				if (appConfig == null) return "";

				builder.AppendLine($"HomeNetwork: {appConfig.GetHomeNetwork()}");
				builder.AppendLine($"DeviceOsType: {appConfig.GetDeviceOsType()}");
				builder.AppendLine($"DevicePushToken: {appConfig.GetDevicePushToken()}");
				builder.AppendLine($"GcmSenderId: {appConfig.GetGcmSenderId()}");
				builder.AppendLine($"HideSystemMessages: {appConfig.GetHideSystemMessages()}");
				builder.AppendLine($"InitializedNetworks: {appConfig.GetInitializedNetworks()}");
				builder.AppendLine($"LastRegisteredDeviceToken: {appConfig.GetLastRegisteredDeviceToken()}");
				builder.AppendLine($"MutePatientsOpenedByMe: {appConfig.GetMutePatientsOpenedByMe()}");
				builder.AppendLine($"MutePrivateGroupsOpenedByMe: {appConfig.GetMutePrivateGroupsOpenedByMe()}");
				builder.AppendLine($"MutePatientsOpenedByOthers: {appConfig.GetMutePatientsOpenedByOthers()}");
				builder.AppendLine($"MutePrivateGroupsOpenedByOthers: {appConfig.GetMutePrivateGroupsOpenedByOthers()}");
				builder.AppendLine($"LastRegisteredVersionForNotifications: {appConfig.GetLastRegisteredVersionForNotifications()}");
				builder.AppendLine($"SilentMode: {appConfig.GetSilentMode()}");
				builder.AppendLine($"TimeLastAuthenticated: {appConfig.GetTimeLastAuthenticated()}");
				builder.AppendLine($"SupportedPlatformNumber: {appConfig.GetSupportedPlatformNumber()}");
			}
			catch (Exception e)
			{
				LogManager.Error(e.Message, e, null);
			}

			return builder.ToString();
		}

		/// <summary>
		/// Returns 0 when either argument is null, when the repository has no record for the
		/// channel, when the token is null, or when the lookup throws.
		/// </summary>
		private long GetTimeToken(PubNubChannelTimeTokenRepository pubNubChannelTimeTokenRepository, string serverChannelId)
		{
			try
			{
				if (pubNubChannelTimeTokenRepository != null && serverChannelId != null)
					return pubNubChannelTimeTokenRepository.Get(serverChannelId)?.LastRetrievalTimeToken ?? 0;
			}
			catch (Exception e)
			{
				LogManager.Error(e.Message, e, null);
			}

			return 0;
		}

		/// <summary>
		/// The archive holds meta.txt plus up to two log entries; each log entry is included only
		/// if its file exists, and its name carries DateTime.Now.Ticks. Any failure, including in
		/// the URL request or the upload, is logged and gives false.
		/// </summary>
		public async Task<bool> SubmitDiagnostics(string primaryFileName, string rolloverFileName)
		{
			try
			{
				//1. Request log URL
				var response = await RequestLogUrl(_apiClient, "https://api.vendor.example/api/log.generate_url", _securityContext.ApiToken);

				//2. Generate log file and meta
				string meta = GenerateMetaInformation();
				// Used only as the line buffer while the meta text is copied into the archive.
				string filePath;
				byte[] fileBytes;
				using (var outStream = new MemoryStream())
				{
					// The ZipArchive must be disposed before outStream.ToArray so the zip's
					// central directory gets written; bytes read inside this block would form an
					// incomplete archive.
					using (var anchiveStream = new ZipArchive(outStream, ZipArchiveMode.Create))
					{
						// Meta
						//---------------------
						using (var archiveWriter = new StreamWriter(anchiveStream.CreateEntry("meta.txt").Open()))
						using (var reader = new StringReader(meta))
						{
							// The meta text is copied line by line, so the line endings in the
							// entry are those of the StreamWriter.
							while ((filePath = reader.ReadLine()) != null)
								archiveWriter.WriteLine(filePath);
						}

						// Primary Log
						//---------------------
						if (_platformFileSystem.FileExistsWithName(primaryFileName))
						{
							using (var archiveWriter = new StreamWriter(anchiveStream.CreateEntry($"log_primary_{DateTime.Now.Ticks}.txt").Open()))
							using (var primaryLogStreamReader = _platformFileSystem.GetFileStreamReaderByName(primaryFileName))
							{
								while (!primaryLogStreamReader.EndOfStream)
									archiveWriter.WriteLine(primaryLogStreamReader.ReadLine());
							}
						}

						// Rollover Log
						//---------------------
						if (_platformFileSystem.FileExistsWithName(rolloverFileName))
						{
							using (var archiveWriter = new StreamWriter(anchiveStream.CreateEntry($"log_rollover_{DateTime.Now.Ticks}.txt").Open()))
							using (var rolloverLogStreamReader = _platformFileSystem.GetFileStreamReaderByName(rolloverFileName))
							{
								while (!rolloverLogStreamReader.EndOfStream)
									archiveWriter.WriteLine(rolloverLogStreamReader.ReadLine());
							}
						}
					}

					fileBytes = outStream.ToArray();
				}

				//3. Upload log file to generated url
				var submitResponse = await _apiClient.PutBytesAsync(new Uri(response.Content.Url.Url), fileBytes);

				return submitResponse.IsSuccessStatusCode;
			}
			catch (Exception e)
			{
				LogManager.Error(e.Message, e, null);
			}

			return false;
		}

		/// <summary>
		/// Returns false without any request if the file does not exist. The file is zipped into
		/// one entry named archiveEntryFileName, or "log" plus the current ticks plus ".txt" when
		/// that is null. The source file is deleted only when delete is set and the upload
		/// succeeded, so after a failed upload it stays on disk.
		/// </summary>
		public async Task<bool> SubmitLog(string filename, bool delete, string archiveEntryFileName = null)
		{
			try
			{
				if (_platformFileSystem.FileExistsWithName(filename))
				{
					//1. Request log URL
					var response = await RequestLogUrl(_apiClient, "https://api.vendor.example/api/log.generate_url", _securityContext.ApiToken);

					//2. Upload log file to generated url
					var file = _platformFileSystem.GetFileByName(filename);

					using (var sr = _platformFileSystem.GetFileStreamReaderByName(filename))
					using (var ms = new MemoryStream())
					{
						// Both usings close before ms.ToArray below, which flushes the writer and
						// completes the zip.
						using (var archive = new ZipArchive(ms, ZipArchiveMode.Create))
						using (var staout = new StreamWriter(archive.CreateEntry(archiveEntryFileName ?? $"log{DateTime.Now.Ticks}.txt").Open()))
						{
							while (!sr.EndOfStream)
								staout.WriteLine(sr.ReadLine());
						}

						file = ms.ToArray();
					}

					var submitResponse = await _apiClient.PutBytesAsync(new Uri(response.Content.Url.Url), file);

					// The status code is logged whether or not the upload succeeded.
					LogManager.Debug("Log response code " + submitResponse.StatusCode.ToString());

					if (delete && submitResponse.IsSuccessStatusCode)
						_platformFileSystem.DeleteFileByName(filename);

					return submitResponse.IsSuccessStatusCode;
				}
			}
			catch (Exception e)
			{
				LogManager.Error(e.Message, e, null);
			}

			return false;
		}

		/// <summary>
		/// Unlike the submit methods this has no try/catch, so any exception from DeleteFileByName
		/// reaches the caller.
		/// </summary>
		public void ClearLog(string filePath)
		{
			_platformFileSystem.DeleteFileByName(filePath);
		}

		/// <summary>
		/// Generates a url that can be used to submit log files or diagnostics
		/// </summary>
		private async Task<GenerateLogUrlResponse> RequestLogUrl(ApiClient apiClient, string generateUrlEndpoint, string apiToken)
		{
			// The request is a freshly constructed GenerateLogUrlRequest with no properties set.
			// Nothing here catches, so a failed post or decode lands in the catch of
			// SubmitDiagnostics or SubmitLog.
			var requestData = new GenerateLogUrlRequest().EncodeMessage();
			return ( await apiClient.PostAsyncWithRetry(new Uri(generateUrlEndpoint), requestData, apiToken: apiToken) ).Response.DecodeMessage<GenerateLogUrlResponse>();
		}

		public async void ProcessDebugMessage(string networkId, string channelId, string debugMessage)
		{
		}

		/// <summary>
		/// Registers the four command handlers; only the two reinitialize handlers also receive the
		/// app config repository.
		/// </summary>
		private void AddSystemHandlers()
		{
			_systemCommandHandlers.Add(new SubmitErrorReportHandler(_eventBus));
			_systemCommandHandlers.Add(new ReinitializeHandler(_eventBus, _appConfigRepository));
			_systemCommandHandlers.Add(new ReinitializeNetworkHandler(_eventBus, _appConfigRepository));
			_systemCommandHandlers.Add(new EnableNotificationsHandler(_eventBus));
		}
	}
}
