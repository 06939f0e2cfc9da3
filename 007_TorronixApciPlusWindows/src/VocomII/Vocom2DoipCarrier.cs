/*
 * Wraps each outgoing message in a 4-byte length header for DoIP traffic over the Vocom II driver
 * and strips it again on reading, while every other call falls through to the base carrier. Both
 * directions use a fixed native transfer size of 32767 bytes, which is short.MaxValue: outgoing
 * data is padded to that size, and incoming data is unpacked only when the driver reports that
 * full size.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Utilities;
using log = Torronix.ApciPlus.Logging.DoubleLog;

namespace Torronix.ApciPlus.Windows.VocomII
{
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    internal class Vocom2DoipCarrier : Vocom2Carrier
    {
        private static log log = new("Vocom2DoipCarrier");

        public Vocom2DoipCarrier(short clientId, Rp1210Adapter rp1210Adapter) : base(clientId, rp1210Adapter) {
        }

        public override short SendMessage(byte[] clientMessage, int messageSize, short blockOnSend)
        {
            log.Private.Trace("SendMessage ClientId({0}), Blocking = {1}, size= {2}, message: {3}", clientId, 
                blockOnSend, messageSize, new FormattedArray<byte>(clientMessage, Math.Min(20, messageSize)));

            // The header value counts itself, so a 10-byte message gets the length 14 written as
            // the big-endian bytes 00 00 00 0E; the whole clientMessage array is then appended,
            // not only messageSize bytes.
            List<byte> DOIPMessage = new List<byte>(messageSize + 4);
            BitConverterEx.AddBytesToListBigEndian(DOIPMessage, (ulong)messageSize + 4, 4);
            DOIPMessage.AddRange(clientMessage);

            byte[] doipBytes = DOIPMessage.ToArray();
            // Shorter frames are zero-padded to 32767 bytes, and the driver is always told 32767
            // whatever the real length.
            if (doipBytes.Length < 32767)
            {
                Array.Resize(ref doipBytes, 32767);
            }
            var res = VCOMII32Dll.SendMessage(clientId, doipBytes, 32767, 0,
                blockOnSend);
            log.Private.Trace("SendMessage ret={0}", res);
            return res;
        }

        public override int ReadMessage(byte[] apiMessage, int bufferSize, short blockOnRead)
        {
            log.Private.Trace("ReadMessge ClientId({0}), Blocking = {1} BufferSize = {2}", base.ClientId, blockOnRead,
                bufferSize);

            List<byte> DOIPMessage = new List<byte>(bufferSize + 4);
            byte[] tempBuffer = BitConverterEx.GetBytesMSBFirst((ulong)bufferSize + 4, 4);
            byte[] messageBuffer = new byte[Math.Max(bufferSize + 4, 32767)];
            Array.Copy(tempBuffer, 0, messageBuffer, 4, 4);
            short size = VCOMII32Dll.ReadMessage(clientId, messageBuffer, 32767, blockOnRead);
            long messageLengthInBytes = 0;
            // Only a full 32767-byte read is unpacked. The four bytes at offset 4 give a length
            // which, less 4, must lie between 4 and apiMessage.Length. For a length field of 20,
            // 16 bytes are returned: the first four bytes of the frame, then 12 bytes taken from
            // offset 8.
            if(size == 32767)
            {
                messageLengthInBytes = BitConverterEx.ToInt64(messageBuffer, 4, 4, true) - 4;
                if (messageLengthInBytes < 4 || messageLengthInBytes > apiMessage.Length ||
                    messageLengthInBytes + 4 > messageBuffer.Length)
                {
                    throw new InvalidOperationException(
                        $"ReadMessage returned a DoIP message length of {messageLengthInBytes} that does not fit the buffer");
                }
                Array.Copy(messageBuffer, 0, apiMessage, 0, 4);
                Array.Copy(messageBuffer, 8, apiMessage, 4, messageLengthInBytes - 4);
                return (int)messageLengthInBytes;
            }
            // Any other driver result, including error codes, is returned unchanged and apiMessage
            // is not written.
            log.Private.Trace("ReadMessage ClientId({0}), Ret = {1} Message = {2}", base.ClientId, size,
                string.Empty);
            return size;
        }
    }
}
