/*
 * Shows a patient case's pinned media as date-ordered events grouped under header text, and
 * refreshes them when a pin is removed. The constructor stores its repositories, builds the case
 * model from the channel, loads the events, and then subscribes to pin-removal messages on the
 * event bus; Dispose unsubscribes. GetCaseEvents is the single loader. The sort command flips the
 * direction and reloads. A removal message reloads in the current direction on the main thread.
 * Selecting an item opens a modal image viewer over the whole loaded list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Shared.Media;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.XamarinForms.Controls;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.PatientCase
{
	public class PatientCaseEventsViewModel : BaseViewModel
	{
		private EventBus _eventBus = null;

		/// <summary>
		/// Static, so every instance shares it, but it guards only the creation or update of Model
		/// in PopulateCase; GetCaseEvents runs outside the lock.
		/// </summary>
		private static readonly Object _loadinglock = new Object();
		private readonly PinnedMediaRepository _pinnedMediaRepository;
		private readonly MediaService _mediaService;
		private string _channelId;
		private readonly SharedMediaRepository _sharedMediaRepository;
		private readonly ChannelPinnedMediaMessageRepository _channelPinnedMediaMessageRepository;
		private readonly PatientGroupChannelRepository _patientGroupChannelRepository;
		private readonly NetworkUserManager _networkUserManager;

		/// <summary>
		/// Pinned media ordered by the pinned message's TimeSent. ToList runs the repository query
		/// once, so later enumerations re-sort this list rather than query again.
		/// OnSelectedItemAsync passes it to the image viewer.
		/// </summary>
		public IOrderedEnumerable<ImageModel> _imageModels;

		private PatientCaseModel _model;
		private ObservableCollection<Grouping<string,ImageModel>> _groupedEvents;
		private ThreadModel _thread;
		/// <summary>
		/// True means ascending by Date and false means descending. It starts false, but the first
		/// load in the constructor flips it, so the case first shows oldest events first.
		/// </summary>
		private bool _sortOrder;

		public string Title { get => "Case Events"; }

		public PatientCaseModel Model
		{
			get => _model;
			set
			{
				_model = value;
				OnPropertyChanged();
			}
		}

		public ObservableCollection<Grouping<string,ImageModel>> GroupedEvents
		{
			get => _groupedEvents;
			set
			{
				_groupedEvents = value;
				OnPropertyChanged();
			}
		}

		public ThreadModel ThreadModel
		{
			get => _thread;
			set
			{
				_thread = value;
				OnPropertyChanged();
			}
		}

		public bool SortOrder
		{
			get => _sortOrder;
			set
			{
				_sortOrder = value;
				OnPropertyChanged();
			}
		}

		public PatientCaseEventsViewModel(ThreadModel threadModel, EventBus systemEventBus,
			PatientGroupChannelManager patientGroupChannelManager, 
			SharedMediaRepository sharedMediaRepository, SecurityContext securityContext,
			PatientGroupChannelRepository patientGroupChannelRepository,
			PatientGroupChannelMemberRepository patientGroupChannelMemberRepository,
			NetworkUserManager networkUserManager, ApiClient apiClient,
			AppConfigRepository appConfigRepository, PinnedMediaRepository pinnedMediaRepository,
			MediaService mediaService,
			ChannelPinnedMediaMessageRepository channelPinnedMediaMessageRepository)
		{
			_sharedMediaRepository = sharedMediaRepository;
			_channelPinnedMediaMessageRepository = channelPinnedMediaMessageRepository;
			_channelId = threadModel.ChannelId;
			_pinnedMediaRepository = pinnedMediaRepository;
			_mediaService = mediaService;
			_eventBus = systemEventBus;
			_patientGroupChannelRepository = patientGroupChannelRepository;
			_networkUserManager = networkUserManager;
			ThreadModel = threadModel;
			// ThreadModel must already be set, because PopulateCase and GetCaseEvents read its
			// ChannelId and NetworkId.
			PopulateCase();
			systemEventBus.Subscribe<ChannelPinnedMediaRemovedMessageReceived>(Handler);
		}

		public override async Task InitializeAsync()
		{
			await base.InitializeAsync();
		}

		public override async Task UninitializeAsync()
		{
			await base.UninitializeAsync();
		}

		protected override void Dispose(bool disposing)
		{
			// Skips repeat disposal so the handler is unsubscribed only once.
			if (disposed)
				return;
			_eventBus.Unsubscribe<ChannelPinnedMediaRemovedMessageReceived>(Handler);
			base.Dispose(disposing);
		}

		private void PopulateCase()
		{
			lock (_loadinglock)
			{
				var channel = _patientGroupChannelRepository.GetById(ThreadModel.ChannelId);
				if (Model == null)
					Model = new PatientCaseModel(channel);
				else
					Model.SetChannel(channel);
			}
			GetCaseEvents();
		}

		/// <summary>
		/// With the default true, each call flips SortOrder before grouping, so false becomes true
		/// and the list is shown ascending. Passing false reloads in the direction already chosen.
		/// </summary>
		private void GetCaseEvents(bool altersortorder = true)
		{
			_imageModels = _pinnedMediaRepository.GetByChannelId(_channelId).Select(n => new ImageModel(_sharedMediaRepository, n, _channelPinnedMediaMessageRepository, _networkUserManager, _mediaService, ThreadModel.NetworkId)).ToList().OrderBy(x => x.PinnedMessage.TimeSent);
			//If statement to toggle before/after order
			if(altersortorder) { SortOrder = !SortOrder; };
			IEnumerable<Grouping<string, ImageModel>> tempGroupedEvents;
			if(SortOrder){ 
				// GroupBy keeps groups in the order their keys first appear, and keeps items in
				// source order within each group. For example, events dated 1, 2 and 3, with
				// headers A, B and A, give group A holding 1 and 3, followed by group B holding 2.
				// Groups therefore follow the date direction as well.
				tempGroupedEvents = _imageModels.OrderBy(caseEvent => caseEvent.Date)
					.GroupBy(caseEvent => caseEvent.HeaderDisplay)
					.Select(caseEventGroup => new Grouping<string, ImageModel>(caseEventGroup.Key, caseEventGroup));
			} else {
				tempGroupedEvents = _imageModels.OrderByDescending(caseEvent => caseEvent.Date)
					.GroupBy(caseEvent => caseEvent.HeaderDisplay)
					.Select(caseEventGroup => new Grouping<string, ImageModel>(caseEventGroup.Key, caseEventGroup));
				
			}
			// Assigning a new collection raises a single property change for the bound list,
			// instead of one change for each edited group.
			GroupedEvents = new ObservableCollection<Grouping<string, ImageModel>>(tempGroupedEvents);
		}

		public async Task OnSelectedItemAsync(ImageModel value)
		{
			// Passes the full list and the chosen item's Id, so the viewer can open on that item
			// and move through the others.
			await NavigationService.NavigateModallyToAsync(new ImageDisplayView(_imageModels.ToList(), value.Id, ThreadModel.Carespace.Name), true);
		}
		private void OnEdit()
		{
		}
		private void OnCancel()
		{
			OnEdit();
		}
		private void OnSort()
		{
			GetCaseEvents();
		}


		public ICommand BackCommand => new AsyncCommand(_ => GoBack());
		public ICommand DoneCommand => new AsyncCommand(_ => GoBack());
		public ICommand EditCommand => new Command<string>((nothing) => OnEdit());
		public ICommand SortCommand => new Command<string>((nothing) => OnSort());
		public ICommand CancelCommand => new Command<string>((nothing) => OnCancel());

		void Handler(ChannelPinnedMediaRemovedMessageReceived evt)
		{
			// Event bus messages may arrive off the UI thread, so the reload of the bound
			// collection is sent to the main thread. The false argument keeps the user's current
			// sort direction.
			Device.BeginInvokeOnMainThread(() =>
			{
				GetCaseEvents(false);
			});
		}
	}
}
