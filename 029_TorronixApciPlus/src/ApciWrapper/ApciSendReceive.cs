/*
 * Wraps an APCI communication service for one connection. Create runs an authorization check and
 * then builds the wrapper, whose constructor asks the broker for the service. SendReceive,
 * CreateMailbox, SendMessage and GetNextMessage first call CheckApci, and every method then
 * forwards to that service. The two send paths copy the message bytes into a new array and pass
 * the caller's CommunicationProperties struct by reference.
 */
namespace Torronix.ApciPlus.ApciWrapper
{
    using System;
    using Tools;
    using Tea2Plus;
    using Utilities;
    using Communication;
    using Communication.J1587;
    using Communication.J1587.Common;

    public class ApciSendReceive
    {
        private readonly Connection connection;

        /// <summary>
        /// Authorize runs before the constructor, so the broker is only queried after this check
        /// has been made.
        /// </summary>
        public static ApciSendReceive Create(Connection connection)
        {
            ApiAuthorizer.Authorize(ClassAuthorization.ApciSendReceive);
            return new ApciSendReceive(connection);
        }

        internal byte[] SendReceive(J1587SendMessage sendmessage, MailboxFilter[] filters, CommunicationProperties comProps)
        {
            this.CheckApci();
            // When the first message byte equals 172, a further method authorization is required
            // before anything is sent.
            if (172 == sendmessage.MessageData[0])
            {
                ApiAuthorizer.Authorize(MethodAuthorization.SendAsMid172);
            }
            // Only the first Length bytes are copied, so a 20-byte buffer with Length 5 sends 5
            // bytes.
            byte[] temp = new byte[sendmessage.Length];
            Array.Copy(sendmessage.MessageData, temp, sendmessage.Length);
            // comStruct is passed by ref, so any change the service makes to it lands in the
            // caller's CommunicationProperties.
            return this.apciService.SendReceive(filters, temp, sendmessage.Priority, ref comProps.comStruct);
        }


        public byte CreateMailbox(uint size, bool rawMailbox)
        {
            this.CheckApci();
            // The flag is turned into byte 1 for true and 0 for false.
            return this.apciService.CreateMailbox(size, rawMailbox ? (byte)1 : (byte)0);
        }

        public void DeleteMailbox(byte mailboxId)
        {
            this.apciService.DeleteMailbox(mailboxId);
        }

        internal void SendMessage(J1587SendMessage sendmessage, uint numberOfTimesToSend, uint transmissionUpdatePeriod, CommunicationProperties comProps)
        {
            this.CheckApci();
            if (172 == sendmessage.MessageData[0])
            {
                ApiAuthorizer.Authorize(MethodAuthorization.SendAsMid172);
            }
            
            byte[] temp = new byte[sendmessage.Length];
            Array.Copy(sendmessage.MessageData, temp, sendmessage.Length);
            this.apciService.SendMessage(temp, sendmessage.Priority, numberOfTimesToSend, transmissionUpdatePeriod, ref comProps.comStruct);
        }

        public J1587ReceiveMessage GetNextMessage(byte mailboxId)
        {
            this.CheckApci();
            return this.apciService.GetNextMessage(mailboxId);
        }

        public void SetCount(byte mailboxId, uint count)
        {
            this.apciService.SetMailboxCount(mailboxId, count);
        }

        public void ClearAllFilters(byte mailboxId)
        {
            this.apciService.ClearMailboxFilters(mailboxId);
        }

        public void AddFilter(byte mailboxId, MailboxFilter pFilter)
        {
            this.apciService.AddMailboxFilter(mailboxId, pFilter);
        }

        /// <summary>
        /// Throws InvalidOperationException when the constructor got no service back from the
        /// broker.
        /// </summary>
        private void CheckApci()
        {
            if (apciService == null)
            {
                throw new InvalidOperationException("There is no connection to APCI.");
            }
        }

        private ApciSendReceive(Connection connection)
        {
            this.connection = connection;
            // A null service is accepted here, and the methods that call CheckApci report it on
            // use.
            this.apciService = Tea2PlusContext.CommunicationBroker.GetApciCommunication(this.connection);
        }

        private IApciService apciService;
    }
}
