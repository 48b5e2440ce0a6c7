/*
 * A chat message that shares a contact. It is built from an existing MessageModel through the base
 * constructor and adds the contact's display name.
 */
namespace Lanveria.Forms.Models
{
    public class ContactMessageModel : MessageModel
    {
        public ContactMessageModel(MessageModel messageModel) : base(messageModel)
        {
        }

        public string ContactName { get; set; }
    }
}
