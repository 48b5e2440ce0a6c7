/*
 * Three message delivery states, Read, Delivered and Sent, numbered 0 to 2 in that order.
 */
namespace Lanveria.Forms.Models.Enum
{
    public enum DeliveryStatus { Read, Delivered, Sent }
}
