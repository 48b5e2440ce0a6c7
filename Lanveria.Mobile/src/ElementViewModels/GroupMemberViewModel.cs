/*
 * Holds the display state of one group member: a handle plus selection and admin flags. Two
 * subclasses add one identifier each, a user id or a server channel id. Each constructor passes
 * the shared values to the base constructor and then sets its own id, and every property can be
 * changed afterwards.
 */
namespace Lanveria.Mobile.ElementViewModels {
    public class GroupMemberViewModel {
        public string Handle { get; set;}
        public bool IsSelected { get; set; }
        public bool IsAdmin { get; set; }
        
        /// <summary>
        /// Stores the three arguments as given without checking them, so a null handle is kept.
        /// </summary>
        public GroupMemberViewModel(string handle, bool isSelected, bool isAdmin)
        {
            this.Handle = handle;
            this.IsSelected = isSelected;
            this.IsAdmin = isAdmin;
        }
        
    }
    
    public class UserGroupMemberViewModel :GroupMemberViewModel
    {
        public string UserId { get; set; }

        public UserGroupMemberViewModel(string userId, string handle, bool isSelected, bool isAdmin):base(handle, isSelected, isAdmin)
        {
            this.UserId = userId;
        }
        
    }


    public class PrivateGroupGroupMemberViewModel : GroupMemberViewModel
    {
        public string ServerChannelId { get; set; }

        public PrivateGroupGroupMemberViewModel(string serverChannelId, string handle, bool isSelected, bool isAdmin) : base(handle, isSelected, isAdmin)
        {
            this.ServerChannelId = serverChannelId;
        }

    }


    
}
