/*
 * Holds the parameter types for the ISO 14229 ReadDataByPeriodicIdentifier service. GetMessage
 * serializes a request as the service identifier, the transmission mode byte, and then the
 * periodic identifiers in order. Confirmations pass a fixed 0x6A to the base. Both periodic
 * indication types extend the confirmation with an identifier and a data record, and each has a
 * delegate that delivers it.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
    public static class ReadDataByPeriodicIdentifier
    {
        public class RequestParams : BaseRequestParams
        {
            public TransmissionMode TransmissionMode;
            public byte[] PeriodicDataIdentifier;

            /// <summary>
            /// Example: SI 0x2A, mode byte 0x01 and identifiers {0xF2, 0xF3} give {0x2A, 0x01,
            /// 0xF2, 0xF3}; a null PeriodicDataIdentifier throws in the loop.
            /// </summary>
            public override byte[] GetMessage(byte SI)
            {
                List<byte> bytes = new List<byte>();
                bytes.Add(SI);
                bytes.Add((byte) TransmissionMode);
                foreach (var b in PeriodicDataIdentifier)
                {
                    bytes.Add(b);
                }

                return bytes.ToArray();
            }
        }

        public class ConfirmParams : BaseConfirmParams
        {
            public ConfirmParams(AI ai, Result result, byte? subFunction)
                : base(ai, 0x6A, result, subFunction)
            {
            }
        }

        public class PeriodicUSDTIndicationParams : ConfirmParams
        {
            public byte PeriodicDataIdentifier;
            public byte[] DataRecord;

            public PeriodicUSDTIndicationParams(AI ai, Result result, byte? subFunction)
                : base(ai, result, subFunction)
            {
            }
        }

        public delegate void USDTIndicationDelegate(PeriodicUSDTIndicationParams parameters);

        public class PeriodicUUDTIndicationParams : ConfirmParams
        {
            /// <summary>
            /// Only the UUDT variant carries a timestamp; the USDT one has just the identifier and
            /// the data record.
            /// </summary>
            public uint TimeStamp { get; set; }
            public byte PeriodicDataIdentifier;
            public byte[] DataRecord;

            public PeriodicUUDTIndicationParams(AI ai, Result result, byte? subFunction)
                : base(ai, result, subFunction)
            {
            }
        }

        public delegate void UUDTIndicationDelegate(PeriodicUUDTIndicationParams parameters);
    }
}
