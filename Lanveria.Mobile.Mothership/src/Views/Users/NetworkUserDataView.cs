/*
 * Lists the network users available for a new private message or private group, given the network
 * id and the local user id.
 */
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Domain.Users;

namespace Lanveria.Mobile.Mothership.Views.Users
{
    public interface NetworkUserDataView
    {
        List<NewPrivateMessageNetworkUserViewObject> GetUsersAvailableForNewPrivateMessage(string networkId, string localUserId);

        List<NewPrivateGroupNetworkUserViewObject> GetUsersAvailableForNewPrivateGroup(string networkId, string localUserId);
    }
}
