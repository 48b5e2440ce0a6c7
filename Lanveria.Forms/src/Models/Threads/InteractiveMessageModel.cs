namespace Lanveria.Forms.Models
{
    /// <summary>
    /// A form sent into the chat: the form's name and the address it opens.
    /// </summary>
    public class InteractiveMessageModel : MessageModel
    {
        public InteractiveMessageModel(MessageModel messageModel) : base(messageModel)
        {
        }

        public string FormName { get; set; }

        public string URL { get; set; }
    }
}
