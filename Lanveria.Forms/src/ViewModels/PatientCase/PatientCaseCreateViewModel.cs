/*
 * Builds the first step of a new patient case. The constructor creates a fresh model, loads the
 * titles and preselects the first one. It then keeps only the carespaces in which the user may
 * open patient groups, preselecting the home carespace or, failing that, the only one. Each
 * carespace selection also records whether the user may reopen cases there. Next moves on to the
 * members page only when the model is valid, and the reopen command opens the archive search for
 * the current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Resources;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.PatientCase;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;

namespace Lanveria.Forms.ViewModels.PatientCase
{
    /// <summary>
    /// First step of a new patient case: carespace, patient name, case name, identifiers and
    /// summary. Next takes the details to the members page, where the case is opened; the reopen
    /// button searches the carespace's archived cases instead.
    /// </summary>
    public class PatientCaseCreateViewModel : BaseViewModel
    {
        /// <summary>
        /// Supplies the networks that are offered as carespaces.
        /// </summary>
        private readonly ChannelMenuManager _channelMenuManager;
        private readonly SecurityContext _securityContext;
        /// <summary>
        /// Read only for the home network id that decides the preselected carespace.
        /// </summary>
        private readonly AppConfigRepository _appConfigRepository;

        private IList<CarespaceFilterModel> _carespaces;

        public PatientCaseCreateViewModel(
            ChannelMenuManager channelMenuManager,
            SecurityContext securityContext,
            AppConfigRepository appConfigRepository)
        {
            _channelMenuManager = channelMenuManager;
            _securityContext = securityContext;
            _appConfigRepository = appConfigRepository;

            // The model must exist before PopulateCarespaces runs, because the SelectedCarespace
            // setter writes into Model.
            Model = new PatientCaseCreateModel();
            Model.Titles = JsonResourceFetcher.GetTitles();
            // If no titles are loaded, SelectedTitle stays null rather than throwing.
            Model.SelectedTitle = Model.Titles?.FirstOrDefault();

            PopulateCarespaces();
        }

        private void PopulateCarespaces()
        {
            Carespaces = new List<CarespaceFilterModel>();

            // Each network is wrapped as a filter model and kept only when the user holds
            // OpenPatientGroup for it, so the list can end up empty.
            foreach (var carespace in _channelMenuManager.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList())
            {
                if (HasPermission(carespace.Id, NetworkPermissions.OpenPatientGroup))
                {
                    Carespaces.Add(carespace);
                }
            }

            // An exception from the home network lookup is logged, and nothing is preselected.
            try
            {
                // With three permitted carespaces and a home network outside them, none is
                // preselected; with a single permitted carespace, that one is chosen even if it is
                // not home.
                var homeCarespace = Carespaces.FirstOrDefault(x => x.Id == _appConfigRepository.GetHomeNetwork());

                if (homeCarespace != null)
                {
                    SelectedCarespace = homeCarespace;
                }
                else if (Carespaces.Count == 1)
                {
                    SelectedCarespace = Carespaces.FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns false when the security context has no entry for the network; otherwise the
        /// entry must hold the permission with HasPermission set.
        /// </summary>
        private bool HasPermission(string networkId, NetworkPermissions permission)
        {
            var networkContext = _securityContext.Networks.FirstOrDefault(n => n.NetworkId == networkId);

            return networkContext.IsNotNull()
                && networkContext.Permissions.Any(n => n.Permission == permission && n.HasPermission);
        }

        public PatientCaseCreateModel Model { get; set; }

        public string Title => "New Patient Case";

        public IList<CarespaceFilterModel> Carespaces
        {
            get => _carespaces;
            set
            {
                _carespaces = value;
                OnPropertyChanged(nameof(Carespaces));
            }
        }

        public CarespaceFilterModel SelectedCarespace
        {
            get => Model.SelectedCarespace;
            set
            {
                Model.SelectedCarespace = value;
                // Reopen rights are recomputed on every selection, and clearing the selection
                // turns them off.
                Model.UserHasReopenRights = value != null && HasPermission(value.Id, NetworkPermissions.ReopenPatient);
                OnPropertyChanged(nameof(SelectedCarespace));
            }
        }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(_ => Next());

        /// <summary>
        /// The search view gets the current selection, which may be null when nothing was
        /// preselected or picked.
        /// </summary>
        public ICommand ReopenPatientCaseCommand => new AsyncCommand(_ =>
            NavigationService.NavigateModallyToAsync(new PatientCaseReopenSearchView(SelectedCarespace), true));

        private Task Next()
        {
            // An invalid model makes Done finish without navigating, and this method shows no
            // message.
            if (!Model.IsValid)
            {
                return Task.CompletedTask;
            }

            return NavigationService.NavigateModallyToAsync(new PatientCaseCreateMembersPage(Model), true);
        }
    }
}
