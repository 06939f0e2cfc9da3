using System.Collections.Generic;
using System.Text;
using Torronix.ApciPlus.ApciPorted;
using Torronix.ApciPlus.ApciPorted.Communication;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Xunit;
using static Torronix.ApciPlus.ApciWrapper.Apci;

namespace Tests.ApciPorted
{
    public class LoginTests
    {
        private const byte Mid = 0x80;
        private static readonly ComProps Props = new() { numberOfRetries = 2, sendTimeout = 10, receiveTimeout = 10 };

        /// <summary>Port that records what is sent and answers with queued replies from the unit.</summary>
        private sealed class FakePort : Port
        {
            public readonly List<byte[]> Sent = new();
            public readonly Queue<byte[]> Replies = new();

            public override ReturnCode SendReceive(J1587SendMessage InSendMessage, uint ulSendTimeout, MailboxFilter.Filter[] pMailboxFilter, byte uchNumberOfMailboxFilters, uint ulReceiveTimeout, out J1587ReceiveMessage MailboxMessage)
            {
                // Only the first Length bytes are the message; the buffer behind them may be
                // longer.
                Sent.Add(InSendMessage.MessageData[..InSendMessage.Length]);
                MailboxMessage = null!;
                // With no reply queued the unit stays silent, which the login code sees as
                // ReceiveTimeout.
                if (Replies.Count == 0)
                    return ReturnCode.ReceiveTimeout;
                byte[] reply = Replies.Dequeue();
                MailboxMessage = new J1587ReceiveMessage(reply, (byte)reply.Length, 0, 1);
                return ReturnCode.OK;
            }

            public override void InternalGetCommunicationStatusForLogin(IConnection connection, ref ComStatus pComStatusStruct)
            {
                // DSR is reported up and never dropped, so login finds the line alive.
                pComStatusStruct.currentDsrStatus = 1;
                pComStatusStruct.dsrHasBeenDown = 0;
            }

            public override IConnection GetPortConnection() => null!;
            protected override uint GetInqueSize() => 0;
            public override ReturnCode EnterEOLMode() => ReturnCode.NotSupported;
            public override ReturnCode LeaveEOLMode() => ReturnCode.NotSupported;
            public override ReturnCode Set_KeyOn(uint timeout, bool fromRtKeyOnThread = false) => ReturnCode.NotSupported;
            public override ReturnCode Set_KeyOff() => ReturnCode.NotSupported;
            public override void InternalGetCommunicationStatus(IConnection connection, byte uchClear, ref ComStatus pComStatusStruct) { }
            public override ReturnCode GetReasonForNoDSR(ref uint pulReason, ref uint pulComProvider, StringBuilder pszReasonText) => ReturnCode.NotSupported;
            public override ReturnCode SetSendTimeout(J1587SendMessage Message, uint timeout) => ReturnCode.NotSupported;
            public override ReturnCode SendMessage(J1587SendMessage Message) => ReturnCode.NotSupported;
            public override ReturnCode SendReceive(MailboxFilter.Filter[] pFilter, byte uchNumberOfFilters, byte[] puchInData, byte uchInDataLength, byte uchPriority, ComProps comProps, ref byte[] puchOutData, ref byte puchOutDataLength) => ReturnCode.NotSupported;
            public override ReturnCode SendReceive(J1587SendMessage InSendMessage, uint ulSendTimeout, MailboxFilter pMailboxFilter, uint ulReceiveTimeout, out J1587ReceiveMessage MailboxMessage) => throw new System.NotSupportedException();
            public override ReturnCode ChangeBaudRate(uint ulBaudRate) => ReturnCode.NotSupported;
        }

        private static byte[] Reply(byte command, params byte[] data)
        {
            // A reply frame is MID, 0xFE, 0xAC, then a length counting the command byte and its
            // data, then the command. For example, Reply(0x28, 1, 2, 3) gives length 4.
            var reply = new List<byte> { Mid, 0xFE, 0xAC, (byte)(data.Length + 1), command };
            reply.AddRange(data);
            return reply.ToArray();
        }

        [Fact]
        public void RefusedLoginsGiveTheirCodesAndLeaveTheUnitLoggedOut()
        {
            var port = new FakePort();
            var login = new Login(port, new Tea2EncryptedLoginCalculator());

            port.Replies.Enqueue(Reply(0xE2));
            Assert.Equal(ReturnCode.APCI_LOGIN_INVALID_PASSWORD, login.LoginECU(Mid, 5, 0, 0x12, 0x34, Props, null, null));
            // Requests carry the same header reversed (0xAC, 0xFE, MID). The last three bytes are
            // LoginECU's third, fourth and fifth arguments.
            Assert.Equal(new byte[] { 0xAC, 0xFE, Mid, 4, 0x40, 0, 0x12, 0x34 }, port.Sent[0]);

            // Not logged in: the logout sends nothing and reports it.
            Assert.Equal(ReturnCode.KEY_SEQUENCE_NO_MATCH, login.LogoutECU(Mid, 5, Props));
            // Still only one frame has been sent, because the logout wrote nothing.
            Assert.Single(port.Sent);

            // The unit asks for an encrypted login, which this build cannot calculate.
            port.Replies.Enqueue(Reply(0x28, 0x01, 0x02, 0x03));
            Assert.Equal(ReturnCode.APCI_ENCRYPTED_LOGIN_NOT_SUPPORTED, login.LoginECU(Mid, 3, 2, 0x12, 0x34, Props, null, null));
            // Exactly one more frame goes out, the login request, with no follow-up after the
            // encrypted-login answer.
            Assert.Equal(2, port.Sent.Count);
        }

        [Fact]
        public void AcknowledgedLoginIsRememberedUntilClearedOrLoggedOut()
        {
            var port = new FakePort();
            var login = new Login(port, new Tea2EncryptedLoginCalculator());

            port.Replies.Enqueue(Reply(0x09));
            Assert.Equal(ReturnCode.OK, login.LoginECU(Mid, 3, 2, 0x12, 0x34, Props, null, null));
            Assert.Equal(ReturnCode.OK, login.LoginECU(Mid, 3, 2, 0x12, 0x34, Props, null, null));
            // The second login, with the unit already acknowledged, sends nothing.
            Assert.Single(port.Sent);

            // Clearing the remembered state makes the next login go out again.
            login.ClearLoginState(Mid);
            port.Replies.Enqueue(Reply(0x09));
            Assert.Equal(ReturnCode.OK, login.LoginECU(Mid, 3, 2, 0x12, 0x34, Props, null, null));
            Assert.Equal(2, port.Sent.Count);

            // No answer to the logout is a failed logout, which the download retries.
            Assert.Equal(ReturnCode.LOGOUT_FAILED, login.LogoutECU(Mid, 3, Props));
            port.Replies.Enqueue(Reply(0x09));
            // The failed logout left the unit logged in, so this logout is sent and acknowledged.
            Assert.Equal(ReturnCode.OK, login.LogoutECU(Mid, 3, Props));
            Assert.Equal(new byte[] { 0xAC, 0xFE, Mid, 1, 0x07 }, port.Sent[^1]);
            // Now that the unit is logged out, a further logout sends nothing and reports no
            // match.
            Assert.Equal(ReturnCode.KEY_SEQUENCE_NO_MATCH, login.LogoutECU(Mid, 3, Props));
        }
    }
}
