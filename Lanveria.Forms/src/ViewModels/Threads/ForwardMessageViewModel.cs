/*
 * Builds the list of threads a message can be forwarded to and collects the user's
 * multi-selection. LoadDataFromStorage walks each network of the channel menu manager and emits a
 * carespace row. For each channel kind it then adds a section header plus the matching channels,
 * leaving out the thread the message came from and public groups without write access. Typing
 * search text reruns that build with a word filter, and _currentlySelectedParticipants carries
 * picks across rebuilds. DoneCommand broadcasts the message and the chosen threads as
 * "selectedforwardmessagethreads", then opens the chat when exactly one was chosen, or goes back
 * otherwise.
 */
using Newtonsoft.Json;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.XamarinForms.Controls.Helpers;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Lanveria.Forms.Models.Enum;
using ChatView = Lanveria.Forms.Views.Threads.ChatView;
using ListViewTemplate = Lanveria.Forms.Models.Threads.ForwardMessageModel;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;

namespace Lanveria.Forms.ViewModels.Threads
{
	public class ForwardMessageViewModel : BaseViewModel
	{
		#region PRIVATE PROPERTIES
		private readonly ChannelManager _channelManager;
		private readonly EventBus _systemEventBus;
		private readonly ChannelMenuManager _channelMenuManager;
		private readonly MessageModel _messageModel;
		protected readonly ChannelDataView _channelDataView;
		#endregion PRIVATE PROPERTIES

		public string Title => "Send message to";

		public ForwardMessageViewModel(EventBus systemEventBus, ChannelMenuManager channelMenuManager, ChannelManager channelManager, MessageModel messageModel,
			ChannelDataView channelDataView)
		{
			_channelManager = channelManager;
			_systemEventBus = systemEventBus;
			_channelMenuManager = channelMenuManager;
			_messageModel = messageModel;
			_channelDataView = channelDataView;
			// ThreadLists is filled from the constructor, before the view binds to it.
			LoadDataFromStorage();
		}

		#region CONTROL PROPERTIES

		/// <summary>
		/// Keeps the picked row instances so a rebuild can reuse them, which keeps their IsSelected
		/// true even after a search change hides and then restores them.
		/// </summary>
		List<ForwardMessageModel> _currentlySelectedParticipants = new List<ForwardMessageModel>();
		private string _searchText { get; set; }
		public string SearchText
		{
			get { return _searchText; }
			set
			{
				_searchText = value;
				// Search rebuilds the whole list instead of only filtering the existing one.
				LoadDataFromStorage(_searchText);
			}
		}

		public ObservableCollection<ForwardMessageModel> FilteredThreads
		{
			get
			{
				// This applies on top of the rebuild done by the SearchText setter. Rows whose
				// ChannelName does not contain the whole search text, ignoring case, are dropped,
				// and so are rows with an empty name.
				if (!string.IsNullOrEmpty(SearchText))
				{
					return new ObservableCollection<ForwardMessageModel>(ThreadLists?.ToList()?
						.Where(s => !string.IsNullOrEmpty(s.ChannelName) && s.ChannelName.ToLower().Contains(SearchText.ToLower())));
				}
				else
				{
					return ThreadLists;
				}
			}
		}

		public ForwardMessageModel SelectedThread
		{
			// The getter always returns null, so tapping a row again reaches the setter and
			// toggles it off.
			get => null;
			set
			{
				if (value.IsNotNull())
					OnSelectedThread(value);

				OnPropertyChanged();
			}
		}


		ObservableCollection<ForwardMessageModel> _threads;
		public ObservableCollection<ForwardMessageModel> ThreadLists
		{
			get => _threads;
			set
			{
				_threads = value;
				OnPropertyChanged();
			}
		}
		public bool ShowLoading
		{
			// This is also true when a search matches nothing.
			get => ThreadLists.Count() == 0;
		}
		#endregion

		#region PUBLIC METHODS
		public override async Task InitializeAsync()
		{
			await base.InitializeAsync();
		}

		public override async Task UninitializeAsync()
		{
			await base.UninitializeAsync();
		}

		public void LoadDataFromStorage(string filterText = null)
		{
			// The filter is split on spaces, and empty words are dropped. A null filter gives an
			// empty array, and All over no words is true, so every channel matches. For example,
			// "card team" matches "Cardiology Team" but not "Cardiology".
			var filterFields = filterText?.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[0];
			try
			{
				List<ForwardMessageModel> _listThreads = new List<ForwardMessageModel>();

				// Grouping by Carespaces
				foreach (var network in _channelMenuManager.Networks)
				{
					ForwardMessageModel _carespace = new ForwardMessageModel(new CarespaceFilterModel(network));
					// Networks with no channels get no row at all. A network with channels but no
					// matches still gets its carespace row.
					if (network.Channels.Any())
					{
						_listThreads.Add(_carespace);
						// The header test ignores the source-thread exclusion applied below, so a
						// section whose only match is the source thread still gets its header.
						if (network.PrivateGroupChannels.Any(m => filterFields.All(f => m.ChannelHeader.ToLower().Contains(f.ToLower()))))
						{
							var privateGroup = new ForwardMessageModel(ForwardMessageDataType.ChannelType, "Private Groups");
							_listThreads.Add(privateGroup);

							network.PrivateGroupChannels
								.Where(m => filterFields.All(f => m.ChannelHeader.ToLower().Contains(f.ToLower())) && m.ChannelId != _messageModel.ThreadId)
								.ToList().ForEach(channel =>
							{
								_listThreads.Add(new ForwardMessageModel(channel));
							});
						}

						if (network.PrivateMessageChannels.Any(m => filterFields.All(f => m.ChannelHeader.ToLower().Contains(f.ToLower()))))
						{
							var privateMessage = new ForwardMessageModel(ForwardMessageDataType.ChannelType, "Private Messages");
							_listThreads.Add(privateMessage);

							network.PrivateMessageChannels
								.Where(m => filterFields.All(f => m.ChannelHeader.ToLower().Contains(f.ToLower())) && m.ChannelId != _messageModel.ThreadId)
								.ToList().ForEach(channel =>
							{
								_listThreads.Add(new ForwardMessageModel(channel));
							});
						}

						if (network.PatientGroupChannels.Any(m => filterFields.All(f => m.ChannelHeader.ToLower().Contains(f.ToLower()))))
						{
							var patientGroup = new ForwardMessageModel(ForwardMessageDataType.ChannelType, "Patient Cases");
							_listThreads.Add(patientGroup);

							network.PatientGroupChannels
								.Where(m => filterFields.All(f => m.ChannelHeader.ToLower().Contains(f.ToLower())) && m.ChannelId != _messageModel.ThreadId)
								.ToList().ForEach(channel =>
							{
								_listThreads.Add(new ForwardMessageModel(channel));
							});
						}

						if (network.PublicGroupChannels.Any(m => filterFields.All(f => m.ChannelHeader.ToLower().Contains(f.ToLower()))))
						{
							var publicGroup = new ForwardMessageModel(ForwardMessageDataType.ChannelType, "Public Groups");
							_listThreads.Add(publicGroup);

							network.PublicGroupChannels
								.Where(m => filterFields.All(f => m.ChannelHeader.ToLower().Contains(f.ToLower())) && m.ChannelId != _messageModel.ThreadId)
								.ToList().ForEach(channel =>
							{
								// Public channels are looked up in _channelDataView and cast to
								// PublicGroupChannel. Only writable ones are listed, although the
								// header above is added regardless.
								var publicChannel = (PublicGroupChannel)_channelDataView.GetById(channel.ChannelId);
								if (publicChannel.HasWriteAccess())
								{
									_listThreads.Add(new ForwardMessageModel(channel));
								}
							});
						}
					}
				}

				// Each fresh row is swapped for a previously picked instance with the same network
				// id, channel id and name, so picks survive the rebuild.
				_listThreads = _listThreads.Select(t => _currentlySelectedParticipants.FirstOrDefault(s => Equals(s.NetworkId, t.NetworkId) && Equals(s.ChannelId, t.ChannelId) && s.ChannelName == t.ChannelName) ?? t).ToList();
				ThreadLists = new ObservableCollection<ForwardMessageModel>(_listThreads);
			}
			catch (Exception ex)
			{
				// On failure the error is logged and ThreadLists keeps its previous contents.
				LogManager.Error(ex.Message, ex);
			}
		}

		void ObservableCollectionCallback(IEnumerable collection, object context, Action accessMethod, bool writeAccess)
		{
			lock (collection)
			{
				if (accessMethod == null)
					return;

				accessMethod();
			}
		}

		private void OnSelectedThread(ForwardMessageModel value)
		{
			// Flips the pick and keeps the tracked list in step with it.
			value.IsSelected = !value.IsSelected;
			if (value.IsSelected)
				_currentlySelectedParticipants.Add(value);
			else
				_currentlySelectedParticipants.Remove(value);
		}

		private async Task ReturnSelectedThreads()
		{
			// The tracked list adds picks hidden by the current search. Union drops items present
			// in both lists, so each appears once.
			var forwardMessageThreads = ThreadLists.Where(x => x.IsSelected == true).Union(_currentlySelectedParticipants.Where(x => x.IsSelected == true)).ToList();

			// The broadcast is sent before any navigation, even when nothing is selected.
			MessagingCenter.Send(this, "selectedforwardmessagethreads", new Tuple<MessageModel, List<ForwardMessageModel>>(_messageModel, forwardMessageThreads));

			// Zero or several picks just go back, while exactly one opens that chat.
			if (forwardMessageThreads.Count() == 1)
			{
				var selectedChannel = forwardMessageThreads.First();
				var carespacesList = _channelMenuManager.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList();
				// The channel is found by network and channel id, and its carespace is found by
				// the channel's NetworkId to supply the thread color.
				var channel = _channelMenuManager.Channels.Where(x => x.NetworkId == selectedChannel.NetworkId && x.ChannelId == selectedChannel.ChannelId).FirstOrDefault();

				var threadModel = new ThreadModel(channel, carespacesList.FirstOrDefault(y => y.Id == channel.NetworkId), false, CarespaceHelper.ThreadColor(carespacesList, channel));
				// The chat opens in patient mode when the thread's MessageCategory is Patient.
				await NavigationService.NavigateModallyOffHomeStackAsync(new ChatView(threadModel, threadModel.MessageCategory == MessageCategory.Patient, ""), true);
			}
			else
			{
				await GoBack();
			}
		}
		#endregion
		#region COMMANDS

		public ICommand BackCommand => new AsyncCommand(_ => GoBack());
		public ICommand DoneCommand => new AsyncCommand(_ => ReturnSelectedThreads());
		#endregion
	}
}
