using Torronix.ApciPlus.Communication.J1587.Common;

namespace Torronix.ApciPlus.Communication.J1587
{
    /// <summary>A mailbox for receiving J1587 messages.</summary>
    public interface IMailbox
    {
        /// <summary>Get the first message from the queue.</summary>
        /// <returns>The first message in the queue.</returns>
        J1587ReceiveMessage GetNextMessage();

        /// <summary>Set the max message count on the mailbox.</summary>
        /// <param name="count">The max message count in the mailbox.</param>
        void SetCount(uint count);

        /// <summary>Add a filter criteria.</summary>
        /// <param name="filter">The filter to add.</param>
        /// <returns>If successful or not. Can fail if limit has been reached.</returns>
        bool AddFilter(MailboxFilter filter);

        /// <summary>Remove all filter criterias.</summary>
        void ClearAllFilters();

        /// <summary>Clear filters.</summary>
        void ClearFilters();

        /// <summary>
        /// Count operations return false when the limit from SetCount would be exceeded.
        /// </summary>
        bool IncCount();

        bool AddCount(ulong ulAddCount);

        void SetCount(ulong ulInCount);

        void PutMessage(J1587ReceiveMessage RealInMessage);

        /// <summary>
        /// Collects parts of a multi part message until GetComplete192Message can return it whole.
        /// </summary>
        void Save192MessagePart(J1587ReceiveMessage TempMessage);

        /// <summary>
        /// Returns false while parts are still missing; the out value is then not a complete
        /// message.
        /// </summary>
        bool GetComplete192Message(out J1587ReceiveMessage TempMessage);

        /// <summary>
        /// Adds a message to the queue read by GetNextMessage.
        /// </summary>
        void InsertMessage(J1587ReceiveMessage Message);

        /// <summary>Put a new message at the end of the list.</summary>
        /// <param name="Message">The message to add.</param>
        void InsertMessagePage2(J1587ReceiveMessage Message);
    }
}
