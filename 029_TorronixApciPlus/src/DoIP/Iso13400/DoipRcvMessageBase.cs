/*
 * Holds a copy of a received DoIP frame and renders it as a log line. The frame's payload type
 * picks the format: diagnostic message, positive or negative acknowledge, or routing activation
 * response, with a raw hex dump as the fallback. The copy constructor can shorten TransferData
 * diagnostic messages to their first 14 bytes for logging. A shortened frame is marked so that it
 * still passes the length check when it is formatted.
 */
using System;
using System.Linq;
using Torronix.ApciPlus.Communication.Ethernet;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    #region DoipRcvMessageBase

    abstract class DoipRcvMessageBase
    {
        /// <summary>
        /// Set only by the copy constructor; it is also passed to LogFilter.Filter when the payload
        /// is formatted.
        /// </summary>
        private readonly bool truncate;
        const int DoipHeaderLength = 8;
        const int DiagnosticMessageHeaderLength = 12;
        /// <summary>
        /// True when TruncateData cut the frame, which lets IsOkDiagnosticMessage skip its
        /// payload-length check.
        /// </summary>
        private readonly bool isTruncated;
        private byte[] data;

        protected DoipRcvMessageBase(byte[] buffer, int startIndex, int dataLength)
        {
            data = buffer.Skip(startIndex).Take(dataLength).ToArray();
        }

        protected DoipRcvMessageBase(byte[] buffer)
            : this(buffer, 0, buffer.Length)
        {
        }

        
        protected DoipRcvMessageBase(DoipRcvMessageBase message, bool truncate)
        {
            this.truncate = truncate;
            isTruncated = TruncateData(message.data, 0, message.data.Length);
        }

        /// <summary>
        /// Keeps 14 bytes (8-byte DoIP header, source and target address, then two payload bytes)
        /// only for diagnostic messages whose first payload byte is 0x36, the UDS TransferData
        /// service. Any other frame is copied whole.
        /// </summary>
        private bool TruncateData(byte[] data, int startIndex, int dataLength)
        {
            if (truncate)
            {
                if (IsOkTransferData(data, startIndex, dataLength))
                {
                    this.data = data.Skip(startIndex).Take(14).ToArray();
                    return true;
                }
            }

            this.data = data.ToArray();

            return false;
        }

        private static bool IsDoipMessage(byte[] data, int startIndex, int dataLength)
        {
            // Requiring more than 12 bytes ensures that index 12, read by IsTransferData, exists.
            // The first two bytes are the DoIP protocol version and its inverse.
            return dataLength > DiagnosticMessageHeaderLength
                && data[startIndex] == 0x02
                && data[startIndex + 1] == 0xFD;
        }

        private static bool IsDiagnosticMessage(byte[] data, int startIndex)
        {
            return data[startIndex + 2] == 0x80 && data[startIndex + 3] == 0x01;
        }

        private static bool IsTransferData(byte[] data, int startIndex)
        {
            return data[startIndex + DiagnosticMessageHeaderLength] == 0x36;
        }

        private static bool IsOkTransferData(byte[] data, int startIndex, int dataLength)
        {
            return
                IsDoipMessage(data, startIndex, dataLength)
                && IsDiagnosticMessage(data, startIndex)
                && IsTransferData(data, startIndex);
        }




        public override string ToString()
        {
            return FormatData();
        }

        /// <summary>
        /// Payload types 0x8001, 0x8002 and 0x8003 are diagnostic message, positive ack and
        /// negative ack; 0x0006 is routing activation response. Any other type, or a frame that
        /// fails the check, falls back to a hex dump.
        /// </summary>
        private string FormatData()
        {
            if (IsOkDiagnosticMessage())
            {
                if (data[2] == 0x80)
                {
                    if (data[3] == 0x01)
                        return FormatDiagnosticMessage();
                    else if (data[3] == 0x02)
                        return FormatPositiveAcknowledge();
                    else if (data[3] == 0x03)
                        return FormatNegativeAcknowledge();
                }
                else if (data[2] == 0x0)
                {
                    if (data[3] == 0x06)
                        return FormatRoutingactivAtionsResponse();
                }
            }
            return FormatMessage();
        }

        private string FormatMessage()
        {
            return "RCV " + ByteArrayStringFormatter.ByteArrayToFormattedString(data, data.Length, true, false);
        }

        private string FormatRoutingactivAtionsResponse()
        {
            string message;
            // Prints the value from bytes 10-11 before the payload type and the value from bytes
            // 8-9 after it, which is the reverse of the order FormatHeader uses.
            UInt16 sa = (ushort)BitConverterEx.ToUInt64(data, 8, 2, true);
            UInt16 ta = (ushort)BitConverterEx.ToUInt64(data, 10, 2, true);
            message = "RCV "
                + string.Format("{0:x4} ", ta)
                + PayloadType.RoutingActivationResponse.ToString() + " "
                + string.Format("{0:x4} ", sa)
                + LogFilter.Filter(truncate, data.Skip(DiagnosticMessageHeaderLength).ToArray(), true, false);
            return message;
        }

        private string FormatNegativeAcknowledge()
        {
            var message = FormatHeader("NACK ");
            var result = data.Skip(DiagnosticMessageHeaderLength).ToArray();
            message += LogFilter.Filter(truncate, result, true, false);
            // The first byte after the 12-byte header is read as the NACK code and shown by its
            // DoIp_Result name.
            if (result.Length > 0)
            {
                message += string.Format(" ({0})", (DoIp_Result)result[0]);
            }
            return message;
        }

        private string FormatPositiveAcknowledge()
        {
            return FormatHeader("ACK ") + LogFilter.Filter(truncate, data.Skip(DiagnosticMessageHeaderLength).ToArray(), true, false);
        }

        private string FormatHeader(string messageType)
        {
            UInt16 sa = (ushort)BitConverterEx.ToUInt64(data, 8, 2, true);
            UInt16 ta = (ushort)BitConverterEx.ToUInt64(data, 10, 2, true);
            string message = messageType;
            message += string.Format("{0:x4} ", sa);
            // Target address 0xEFFF is labelled functional; every other address is labelled
            // physical.
            if (ta == 0xEFFF)
                message += "FUNC ";
            else
                message += "PHYS ";
            message += string.Format("{0:x4} ", ta);
            return message;
        }

        private string FormatDiagnosticMessage()
        {
            return FormatHeader("RCV ") + LogFilter.Filter(truncate, data.Skip(DiagnosticMessageHeaderLength).ToArray(), true, false);
        }

        /// <summary>
        /// Accepts the frame only if the length field in bytes 4-7 equals the byte count after the
        /// 8-byte header. For example, a 15-byte frame must declare 7.
        /// </summary>
        private bool IsOkDiagnosticMessage()
        {
            if (isTruncated)
                return true;
            if (data.Length <= DiagnosticMessageHeaderLength)
                return false;
            if (data[0] != 0x02 || data[1] != 0xFD)
                return false;
            int payloadLength = (int)BitConverterEx.ToUInt64(data, 4, 4, true);
            if (data.Skip(DoipHeaderLength).ToArray().Length != payloadLength)
                return false;
            return true;
        }
    }

    #endregion
}
