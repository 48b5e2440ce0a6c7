/*
 * Eight CSDVMType kinds: Phone, Email, Nickname, Org, Address, Social, URL and Note.
 */
namespace Lanveria.Forms.Models.Threads
{
    public enum CSDVMType
    {
        Phone, Email, Nickname, Org, Address, Social, URL, Note
    }
}
