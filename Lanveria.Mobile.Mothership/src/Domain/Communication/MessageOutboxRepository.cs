/*
 * Declares an outbox store: Insert takes channel name, message, message id and int priority and
 * yields the record; Get and Delete use its int id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public interface MessageOutboxRepository
    {
        Task<MessageOutboxRecord> Insert(string channelName, string message, string messageId, int priority);

        MessageOutboxRecord Get(int id);

        List<MessageOutboxRecord> GetAll();

        void Delete(int id);

        Task<MessageOutboxRecord> Update(MessageOutboxRecord record);
    }
}
