/*
 * Maps one row of the SQLite table NetworkUser, with the same fields as the NetworkUser domain
 * class. SQLite numbers Id on insert, and sqlite-net writes the new value back into the object.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
    [Table("NetworkUser")]
    public class NetworkUserRecord
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string NetworkId { get; set; }

        public string UserId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Title { get; set; }

        public string JobTitle { get; set; }

        public string Speciality { get; set; }

        public string PublicKey { get; set; }

        public string PublicKeyVersion { get; set; }

        public bool RemovedFromNetwork { get; set; }
    }
}
