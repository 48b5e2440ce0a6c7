/*
 * Outcomes of retrieving a user, numbered 0 to 2; AlreadyExists is the default.
 */
namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public enum UserRetrievedResult
    {
        AlreadyExists = 0,

        Updated = 1,

        Failed = 2
    }
}
