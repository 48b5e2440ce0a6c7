/*
 * Holds the fields of a new private group form and reports whether the form can be submitted. The
 * callback passed to the constructor runs on every SelectedCarespace assignment, before the change
 * events, so participants can be refreshed for the new carespace. A null callback is skipped.
 */
using System;
using Lanveria.Forms.Models.Shared;

namespace Lanveria.Forms.Models.PrivateGroups {
	public class PrivateGroupCreateModel : BaseModel {
		public string _groupName;
		public string _groupPurpose;
		private Action _updateParticipantsAction;
		public CarespaceFilterModel _selectedcarespace;
		
		public string GroupName {
			get => _groupName;
			set {
				_groupName = value;
				OnPropertyChanged(nameof(GroupName));
				OnPropertyChanged(nameof(IsValid));
			}
		}

		public PrivateGroupCreateModel(Action updateParticipantsAction) {
			_updateParticipantsAction = updateParticipantsAction;
		}

		public CarespaceFilterModel SelectedCarespace {
			get => _selectedcarespace;
			set {
				_selectedcarespace = value;
				// Runs even when the same value or null is assigned.
				_updateParticipantsAction?.Invoke();
				OnPropertyChanged(nameof(SelectedCarespace));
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

		public bool IsValid {
			get {
				// Needs a carespace plus a non-empty name and purpose; every setter raises
				// IsValid, so bindings re-evaluate it.
				if (_selectedcarespace == null) {
					return false;
				} 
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
