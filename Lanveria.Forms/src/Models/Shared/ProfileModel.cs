/*
 * Wraps one ProfileUserModel in a bindable property; replacing the whole object raises a change,
 * but edits made inside it raise none here.
 */
using Lanveria.Forms.Models.Profile;

namespace Lanveria.Forms.Models.Shared
{
    public class ProfileModel : BaseModel
    {
        private ProfileUserModel _userProfile;
        public ProfileUserModel userProfile
        {
            get => _userProfile;
            set
            {
                _userProfile = value;
                OnPropertyChanged(nameof(userProfile));
            }
        }
    }
}
