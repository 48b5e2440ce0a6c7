/*
 * Three states of a pending history reload, numbered from 1, so 0 is not a member.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    public enum PendingHistoryReloadStates
    {
        No = 1,
        Yes = 2,
        Later = 3
    }
}
