namespace Lanveria.Forms.ViewModels.PrivateGroups
{
    public class PrivateGroupMembersViewModel : BaseViewModel
    {
    }
}
