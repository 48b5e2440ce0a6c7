/*
 * Models a choice of carespace and case: a list of cases the user can tick, and the chosen pair.
 * PatientCaseReopenModel is valid only when both choices are non-null. Each of its setters
 * re-notifies IsValid, so anything bound to it updates with the selection.
 */
using Lanveria.Forms.Models.Shared;
using Xamarin.Forms;

namespace Lanveria.Forms.Models.PatientCase
{
    public class PatientCaseReopenCaseModel : BaseModel
    {
        public string NetworkId { get; set; }
        public string Name { get; set; }
        public string ServerChannelId { get; set; }
        /// <summary>
        /// Stores the identifiers and name once; their setters raise no notifications, so later
        /// changes to them do not refresh bindings.
        /// </summary>
        public PatientCaseReopenCaseModel(string networkId, string patientName, string serverChannelId)
        {
            NetworkId = networkId;
            ServerChannelId = serverChannelId;
            Name = patientName;
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // CheckLabel depends on the selection, so it is re-notified here.
                OnPropertyChanged(nameof(IsSelected));
                OnPropertyChanged(nameof(CheckLabel));
            }
        }

        public string CheckLabel
        {
            get
            {
                // Returns one of four glyph strings, picked by selection state and by whether the
                // runtime platform is iOS.
                if (IsSelected)
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        return "\uf133";
                    }
                    else
                    {
                        return "\uf132";
                    }
                }
                else
                {
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        return "\uf130";
                    }
                    else
                    {
                        return "\uf131";
                    }
                }
            }
        }
    }

    public class PatientCaseReopenModel : BaseModel
    {
        public PatientCaseReopenModel(CarespaceFilterModel selectedCarespace, PatientCaseReopenCaseModel selectedPatientCase)
        {
            SelectedCarespace = selectedCarespace;
            SelectedPatientCase = selectedPatientCase;
        }

        public CarespaceFilterModel _selectedCarespace;
        public CarespaceFilterModel SelectedCarespace
        {
            get => _selectedCarespace;
            set
            {
                _selectedCarespace = value;
                OnPropertyChanged(nameof(SelectedCarespace));
                OnPropertyChanged(nameof(IsValid));
            }
        }


        public PatientCaseReopenCaseModel _selectedPatientCase;
        public PatientCaseReopenCaseModel SelectedPatientCase
        {
            get => _selectedPatientCase;
            set
            {
                _selectedPatientCase = value;
                OnPropertyChanged(nameof(SelectedPatientCase));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        /// <summary>
        /// A null for either choice makes the model invalid; the constructor may receive nulls, in
        /// which case the model starts out invalid.
        /// </summary>
        public bool IsValid => SelectedCarespace != null && SelectedPatientCase != null;
    }
}
