/*
 * Holds the editable name and purpose of an existing private group, loaded from a
 * PrivateGroupChannel. The constructor and SetChannel copy GroupName and Topic through the
 * setters, so each load raises change events for both fields and for IsValid.
 */
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;

namespace Lanveria.Forms.Models.PrivateGroups {
	public class PrivateGroupMembersModel : BaseModel {
		public string _groupName;
		public string _groupPurpose;
		
		public PrivateGroupMembersModel(PrivateGroupChannel channel) {
			SetChannel(channel);
		}

		/// <summary>
		/// channel must not be null; calling this again replaces both values.
		/// </summary>
		public void SetChannel(PrivateGroupChannel channel) {
			GroupName = channel.GroupName;
			GroupPurpose = channel.Topic;
		}

		public string GroupName {
			get => _groupName;
			set {
				_groupName = value;
				OnPropertyChanged(nameof(GroupName));
				OnPropertyChanged(nameof(IsValid));
			}
		}

		public string GroupPurpose {
			get => _groupPurpose;
			set {
				_groupPurpose = value;
				OnPropertyChanged(nameof(GroupPurpose));
				OnPropertyChanged(nameof(IsValid));
			}
		}

		/// <summary>
		/// Valid only when both the name and the purpose are non-empty.
		/// </summary>
		public bool IsValid {
			get {
				if (string.IsNullOrEmpty(GroupName)) {
					return false;
				}
				if (string.IsNullOrEmpty(GroupPurpose)) {
					return false;
				}
				return true;
			}
		}
	}
}
