/*
 * Represents one user in a private-group participant list, with selection, admin and group-type
 * flags that drive bound UI strings. PrivateGroup chooses between two icon glyph strings, and
 * IsAdmin chooses between two admin menu labels. Each of those two setters also raises the change
 * event of the derived property, so bindings refresh.
 */
using Lanveria.Forms.Models.Shared;

namespace Lanveria.Forms.Models.PrivateGroups {
	public class ParticipantModel : BaseModel {
		private bool _isSelected;
		private bool _isAdmin;
		private bool _privateGroup;

		public string Name { get; set; }

		public bool IsSelected {
			get => _isSelected;
			set {
				_isSelected = value;
				OnPropertyChanged(nameof(IsSelected));
			}
		}
		
		public ParticipantModel() { }

		/// <summary>
		/// userId goes to Id and userHandle to Name; the flags are assigned through their setters,
		/// so change events fire during construction.
		/// </summary>
		public ParticipantModel(string userId, string userHandle, bool isSelected, bool isAdmin, bool privateGroup ) {
			Id = userId;
			IsSelected = isSelected;
			IsAdmin = isAdmin;
			Name = userHandle;
			PrivateGroup = privateGroup;
		}

		public bool PrivateGroup {
			get => _privateGroup;
			set {
				_privateGroup = value;
				OnPropertyChanged(nameof(PrivateGroup));
				OnPropertyChanged(nameof(IconString));
			}
		}

		public string IconString {
			get {
				if (PrivateGroup) {
					return "\uF848";
				} else {
					return "\uF013";
				}
			}
		}

		public bool IsAdmin {
			get => _isAdmin;
			set {
				_isAdmin = value;
				OnPropertyChanged(nameof(IsAdmin));
				OnPropertyChanged(nameof(AdminMenuItemString));
			}
		}

		public string AdminMenuItemString {
			get {
				if (IsAdmin) {
					return "Remove as group admin";
				}
				return "Make group admin";
			}
		}
	}
}
