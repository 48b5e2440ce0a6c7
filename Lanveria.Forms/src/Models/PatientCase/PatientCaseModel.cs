/*
 * Holds the editable core of a patient case for data binding: its name, identifiers, summary and
 * the patient's name parts. SetChannel keeps the channel and copies its group name, identifiers
 * and details. It then parses the channel's HL7 data into NameModel's last name, first name and
 * title. The channel constructor runs SetChannel at once. The parameterless one leaves
 * PatientGroupChannel null and the text values unset until SetChannel is called.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Contracts;
using Lanveria.Mobile.Infrastructure;
using Lanveria.Mobile.Infrastructure.PatientCase;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Xamarin.Essentials;

namespace Lanveria.Forms.Models.PatientCase
{
    public class PatientCaseModel : BaseModel
    {
        /// <summary>
        /// These backing fields are public, so writing them directly changes the value without
        /// raising OnPropertyChanged. The properties below do raise it.
        /// </summary>
        public string _caseName;
        public string _patientIdentifier;
        public string _caseSummary;
        private bool _isEdit;

        public PatientCaseModel(PatientGroupChannel channel)
        {
            NameModel = new Shared.NameModel();

            SetChannel(channel);
        }



        public PatientGroupChannel PatientGroupChannel { get; set; }

        public PatientCaseModel()
        {
            NameModel = new Shared.NameModel();
        }

        public string CaseName
        {
            get => _caseName;
            set
            {
                _caseName = value;
                OnPropertyChanged(nameof(CaseName));
            }
        }

        public string PatientIdentifier
        {
            get => _patientIdentifier;
            set
            {
                _patientIdentifier = value;
                OnPropertyChanged(nameof(PatientIdentifier));
            }
        }

        public string CaseSummary
        {
            get => _caseSummary;
            set
            {
                _caseSummary = value;
                OnPropertyChanged(nameof(CaseSummary));
            }
        }

        /// <summary>
        /// A plain auto-property: replacing it raises no notification, and it can be set to null,
        /// which SetChannel handles by creating a new one.
        /// </summary>
        public Shared.NameModel NameModel { get; set; }

        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                _isEdit = value;
                OnPropertyChanged(nameof(IsEdit));
            }
        }

        /// <summary>
        /// Outside edit mode this is always true. In edit mode only a null or empty CaseName fails,
        /// so a name made of whitespace passes.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (!IsEdit)
                {
                    return true;
                }

                if (string.IsNullOrEmpty(CaseName))
                {
                    return false;
                }

                return true;
            }
        }

        public void SetChannel(PatientGroupChannel channel)
        {
            PatientGroupChannel = channel;

            CaseName = channel.GroupName;
            PatientIdentifier = channel.PatientIdentifiers;
            CaseSummary = channel.PatientDetails;

            var patientCaseHL7Data = new PatientCaseHL7Data(channel.HL7Data);

            if (patientCaseHL7Data != null)
            {
                if (NameModel == null)
                {
                    NameModel = new Shared.NameModel();
                }

                // Writes into the existing NameModel rather than replacing it, so anything already
                // bound to that object keeps seeing it.
                NameModel.LastName = patientCaseHL7Data.LastName;
                NameModel.FirstName = patientCaseHL7Data.FirstName;
                NameModel.Title = patientCaseHL7Data.Title;
            }
        }
    }
}
