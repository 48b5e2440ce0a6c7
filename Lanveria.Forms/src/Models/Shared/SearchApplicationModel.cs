/*
 * Turns either a directory user or a channel into one search result with a display name, an id and
 * a heading. The two constructors fill different references: a contact result leaves ThreadModel
 * null and a thread result leaves DirectoryUserModel null. Those two properties, or SearchType,
 * tell the kinds apart.
 */
using Lanveria.Forms.Models.Profile;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;

namespace Lanveria.Forms.Models.Shared
{
    /// <summary>
    /// One search result: a contact or a thread. SearchType names the kind of result and is the
    /// heading the results are grouped under.
    /// </summary>
    public class SearchApplicationModel : BaseModel
    {
        public SearchApplicationModel(DirectoryUserModel directoryUserModel)
        {
            DirectoryUserModel = directoryUserModel;
            // For a contact, Id is the user's id. For a thread, it is the channel id, so Id alone
            // does not say which kind of result this is.
            Id = directoryUserModel.UserId;
            Name = directoryUserModel.Name;
            SearchType = "Contact";
        }

        public SearchApplicationModel(ChannelMenuChannelModel channel, ThreadModel threadModel)
        {
            ThreadModel = threadModel;
            Id = channel.ChannelId;
            Name = channel.ChannelHeader;
            // The channel's runtime type picks the heading. Any type other than the three group
            // kinds, including a private message channel, falls to "Private Messages".
            if (channel.ChannelType == typeof(PatientGroupChannel))
            {
                SearchType = "Patient Threads";
            }
            else if (channel.ChannelType == typeof(PrivateGroupChannel))
            {
                SearchType = "Private Groups";
            }
            else if (channel.ChannelType == typeof(PublicGroupChannel))
            {
                SearchType = "Public Groups";
            }
            else
            {
                SearchType = "Private Messages";
            }
        }

        public string Name { get; }

        public string SearchType { get; }

        public DirectoryUserModel DirectoryUserModel { get; }

        public ThreadModel ThreadModel { get; }
    }
}
