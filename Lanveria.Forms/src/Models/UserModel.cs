namespace Lanveria.Forms.Models
{
    /// <summary>
    /// A channel member, as the mention lists and mention formatting use it.
    /// </summary>
    public class UserModel : BaseModel
    {
        public UserModel(string userId, string firstName, string lastName)
        {
            UserId = userId;
            FirstName = firstName;
            LastName = lastName;
        }

        public string UserId { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Name => $"{FirstName} {LastName}";
    }
}
