/*
 * Binds a name for a patient case member alongside the PatientCaseModel built from the same
 * patient group channel. The constructor fills Name with an empty NameModel before calling
 * SetChannel, which creates PatientCase on first use and refreshes it afterwards. The channel
 * supplies nothing to Name itself.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Contracts;
using Lanveria.Mobile.Infrastructure;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Xamarin.Essentials;

namespace Lanveria.Forms.Models.PatientCase
{
    public class PatientCaseMembersModel : BaseModel
    {
        private Shared.NameModel _name;

        public PatientCaseMembersModel(PatientGroupChannel channel)
        {
            Name = new Shared.NameModel();

            SetChannel(channel);
        }

        public PatientCaseModel PatientCase { get; set; }

        public Shared.NameModel Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public void SetChannel(PatientGroupChannel channel)
        {
            if (PatientCase == null)
            {
                PatientCase = new PatientCaseModel(channel);
            }
            else
            {
                PatientCase.SetChannel(channel);
            }
        }

        /// <summary>
        /// Has no rules, so it is true in every state.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return true;
            }
        }
    }
}
