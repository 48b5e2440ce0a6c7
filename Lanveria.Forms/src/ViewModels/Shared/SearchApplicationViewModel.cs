/*
 * Backs a search screen that matches a typed query against contacts and four kinds of chat
 * channels in the networks exposed by the channel menu manager, and shows the hits grouped by
 * type. The constructor wraps each of those networks once in a filter model, and every search is
 * limited to that list. SearchApplication, reached through the PerformSearch command, collects
 * matching contacts and channels, sorts them by name, groups them by their SearchType and
 * publishes the groups through SearchResults, which also refreshes EmptyList. Assigning an item to
 * SelectedSearchItem opens a modal user view or chat view, depending on that item's SearchType
 * string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Profile;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Shared
{
  public class SearchApplicationViewModel : BaseViewModel
  {
    private readonly EventBus _systemEventBus;
    private readonly AppConfigRepository _appConfigRepository;
    /// <summary>
    /// Supplies the current user's id, which is left out of the contact results.
    /// </summary>
    private SecurityContext _securityContext;
    private readonly ChannelMenuManager _channelMenuManager;
    private readonly NetworkUserRepository _networkUserRepository;
    private readonly ChannelManager _channelManager;
    private readonly NetworkUserManager _networkUserManager;

    private string _searchText;
    private ObservableCollection<Grouping<string, SearchApplicationModel>> _searchResults;
    /// <summary>
    /// Networks that bound both the contact search and the channel search.
    /// </summary>
    private IList<CarespaceFilterModel> _carespaces;

    public SearchApplicationViewModel
    (
      EventBus systemEventBus,
      PatientGroupChannelManager patientGroupChannelManager,
      AppConfigRepository appConfigRepository,
      SecurityContext securityContext,
      ChannelMenuManager channelMenuManager,
      CarespaceFilterModel selectedCarespace,
      NetworkUserRepository networkUserRepository,
      ChannelManager channelManager,
      NetworkUserManager networkUserManager
    )
    {
      _securityContext = securityContext;
      _systemEventBus = systemEventBus;
      _channelMenuManager = channelMenuManager;
      _appConfigRepository = appConfigRepository;
      _networkUserRepository = networkUserRepository;
      _channelManager = channelManager;
      _networkUserManager = networkUserManager;

      // Built once here, so networks added to the manager later are not searched by this instance.
      Carespaces = _channelMenuManager
        .Networks
        .ConvertAll(x => new CarespaceFilterModel(x))
        .ToList();
    }

    public bool EmptyList
    {
      // True only when the text has at least two characters and there are no results. For example,
      // "a" with nothing found gives false, and "an" with nothing found gives true. The SearchText
      // setter does not raise a change for this property, so bindings re-read it only when
      // SearchResults is assigned.
      get { return SearchText.IsNotNull() && SearchText.Length > 1 && (SearchResults.IsNullOrEmpty() || SearchResults.Count() == 0); }
    }

    public string SearchText
    {
      get { return _searchText; }
      set
      {
        _searchText = value;
        OnPropertyChanged(nameof(SearchText));
      }
    }

    public string Title => "Search";

    public ObservableCollection<Grouping<string, SearchApplicationModel>> SearchResults
    {
      get { return _searchResults; }
      set {
        _searchResults = value;
        OnPropertyChanged(nameof(SearchResults));
        OnPropertyChanged(nameof(EmptyList));
      }
    }

    public IList<CarespaceFilterModel> Carespaces
    {
      get { return _carespaces; }
      set
      {
        _carespaces = value;
        OnPropertyChanged(nameof(Carespaces));
      }
    }

    public SearchApplicationModel SelectedSearchItem
    {
      get
      {
        // Always returns null, so a two-way binding reads back null after the setter raises its
        // change, not the item that was picked.
        return null;
      }
      set
      {
        // Clearing the selection passes null and must not navigate. The navigation call is not
        // awaited, so the property change below is raised before navigation finishes.
        if (value.IsNotNull())
          OnSelectedItemAsync(value);

        OnPropertyChanged(nameof(SelectedSearchItem));
      }
    }

    public override async Task InitializeAsync()
    {
      await base.InitializeAsync();
    }

    public override async Task UninitializeAsync()
    {
      await base.UninitializeAsync();
    }

    private async void OnSelectedItemAsync(SearchApplicationModel searchApplicationModel)
    {
      // Any SearchType not listed here falls through and does nothing.
      switch (searchApplicationModel.SearchType) {
        case "Contact":
          await NavigationService.NavigateModallyToAsync(new DirectoryUserView(searchApplicationModel.DirectoryUserModel), true);
          break;
        case "Patient Threads":
        case "Private Groups":
        case "Private Messages":
        case "Public Groups":
          // The chat view's patient flag is true only for threads whose MessageCategory is
          // Patient.
          await NavigationService.NavigateModallyOffHomeStackAsync(new ChatView(searchApplicationModel.ThreadModel, searchApplicationModel.ThreadModel.MessageCategory == MessageCategory.Patient, ""), true);
          break;
      }
    }

    private IEnumerable<DirectoryUserModel> BuildContacts(string query)
    {
      var directoryUsers = new List<DirectoryUserModel>();
      foreach (var network in Carespaces)
      {
        // Takes each network's users, skipping the current user and anyone removed from that
        // network. A user in several networks yields one model per network before the merge below.
        foreach (var user in _networkUserRepository.GetAll(network.Id).Where(x => x.UserId != _securityContext.UserId && !x.RemovedFromNetwork).Select(x => new DirectoryUserModel(x, network)))
        {
          // Merges by UserId. If user 7 is in networks A and B, the model built from A is kept and
          // B is added to it, so each user appears once.
          var duplicateUser = directoryUsers.FirstOrDefault(x => x.UserId == user.UserId);
          if (duplicateUser == null)
          {
            directoryUsers.Add(user);
          }
          else
          {
            duplicateUser.AddCarespace(network);
          }
        }
      }

      return directoryUsers.OrderBy(x => x.FirstName);
    }

    public async void SearchApplication(string query)
    {
      // A null or empty query publishes an empty collection rather than null and skips all
      // lookups.
      if (String.IsNullOrEmpty(query))
      {
        SearchResults = new ObservableCollection<Grouping<string, SearchApplicationModel>>();
        return;
      }

      var listvalues = new List<SearchApplicationModel>();
      // Any failure while building contacts is logged by its message only, and the search goes on
      // with channel results. The channel queries below are not guarded this way.
      try
      {
        // Case-insensitive substring match on Name, done by lowercasing both sides. For example,
        // "AN" matches "Jane".
        var contacts = BuildContacts(query).Where(x => x.Name.ToLower().Contains(query.ToLower())).ToList().ConvertAll(x => new SearchApplicationModel(x));
        listvalues.AddRange(contacts);
      }
      catch (Exception ex)
      {
        LogManager.Error(ex.Message);
      }

      // Keeps a private message channel only if its NetworkId belongs to a known carespace and its
      // header contains the query. The last message is fetched twice, once for the thread and once
      // for its sender, and a missing message gives a null sender id.
      var privateThreads = _channelMenuManager.PrivateMessageChannels.Where(x =>
        (Carespaces.FirstOrDefault(y => y.Id == x.NetworkId) != null) &&
        (x.ChannelHeader.ToLower().Contains(query.ToLower()))
      ).ToList().ConvertAll(x => new SearchApplicationModel(
        x,
        new ThreadModel(
          x,
          _channelManager.GetChannelMessage(x.LastMessageId),
          _networkUserManager.GetUserHandle(x.NetworkId, _channelManager.GetChannelMessage(x.LastMessageId)?.SenderUserId),
          Carespaces.FirstOrDefault(y => y.Id == x.NetworkId),
          CarespaceHelper.ThreadColor(Carespaces.ToList(), x)
        )
      ));
      listvalues.AddRange(privateThreads);

      // Applies the same filter and thread construction to private groups.
      var privateGroups = _channelMenuManager.PrivateGroupChannels.Where(x =>
        (Carespaces.FirstOrDefault(y => y.Id == x.NetworkId) != null) &&
        (x.ChannelHeader.ToLower().Contains(query.ToLower()))
      ).ToList().ConvertAll(x => new SearchApplicationModel(
        x,
        new ThreadModel(
          x,
          _channelManager.GetChannelMessage(x.LastMessageId),
          _networkUserManager.GetUserHandle(x.NetworkId, _channelManager.GetChannelMessage(x.LastMessageId)?.SenderUserId),
          Carespaces.FirstOrDefault(y => y.Id == x.NetworkId),
          CarespaceHelper.ThreadColor(Carespaces.ToList(), x)
        )
      ));
      listvalues.AddRange(privateGroups);

      // Applies the same filter and thread construction to patient groups.
      var patientGroups = _channelMenuManager.PatientGroupChannels.Where(x =>
        (Carespaces.FirstOrDefault(y => y.Id == x.NetworkId) != null) &&
        (x.ChannelHeader.ToLower().Contains(query.ToLower()))
      ).ToList().ConvertAll(x => new SearchApplicationModel(
        x,
        new ThreadModel(
          x,
          _channelManager.GetChannelMessage(x.LastMessageId),
          _networkUserManager.GetUserHandle(x.NetworkId, _channelManager.GetChannelMessage(x.LastMessageId)?.SenderUserId),
          Carespaces.FirstOrDefault(y => y.Id == x.NetworkId),
          CarespaceHelper.ThreadColor(Carespaces.ToList(), x)
        )
      ));
      listvalues.AddRange(patientGroups);

      // Applies the same filter and thread construction to public groups.
      var publicGroups = _channelMenuManager.PublicGroupChannels.Where(x =>
        (Carespaces.FirstOrDefault(y => y.Id == x.NetworkId) != null) &&
        (x.ChannelHeader.ToLower().Contains(query.ToLower()))
      ).ToList().ConvertAll(x => new SearchApplicationModel(
        x,
        new ThreadModel(
          x,
          _channelManager.GetChannelMessage(x.LastMessageId),
          _networkUserManager.GetUserHandle(x.NetworkId, _channelManager.GetChannelMessage(x.LastMessageId)?.SenderUserId),
          Carespaces.FirstOrDefault(y => y.Id == x.NetworkId),
          CarespaceHelper.ThreadColor(Carespaces.ToList(), x)
        )
      ));
      listvalues.AddRange(publicGroups);

      // Sorting comes before grouping, so each group stays in name order. Groups appear in the
      // order of their alphabetically first item: a contact "Adam" and a public group "Alpha" put
      // the contact group first.
      var groupedData = listvalues.OrderBy(dataitem => dataitem.Name).GroupBy(dataitem => dataitem.SearchType).Select(searchdatagroup => new Grouping<string, SearchApplicationModel>(searchdatagroup.Key, searchdatagroup));
      // Assigning a new collection raises change notifications for both SearchResults and
      // EmptyList.
      SearchResults = new ObservableCollection<Grouping<string, SearchApplicationModel>>(groupedData);
    }

    private Task Done()
    {
      // Completes at once, so DoneCommand performs no work of its own.
      return Task.CompletedTask;
    }

    /// <summary>
    /// Each read of these properties creates a new command object.
    /// </summary>
    public ICommand BackCommand => new AsyncCommand(_ => GoBack());

    public ICommand DoneCommand => new AsyncCommand(_ => Done());

    /// <summary>
    /// The command parameter is used directly as the query. SearchApplication contains no await, so
    /// the whole search runs on the calling thread.
    /// </summary>
    public ICommand PerformSearch => new Command<string>((string query) =>
    {
      SearchApplication(query);
    });
  }
}
