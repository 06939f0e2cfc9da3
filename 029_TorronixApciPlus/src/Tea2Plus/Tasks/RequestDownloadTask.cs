/*
 * Sends an ISO 14229 RequestDownload for one memory region and keeps the maximum block length
 * returned in the confirm. ExecuteRequest packs the memory identifier and the 32-bit address into
 * one value and sends the size in four bytes. HandleConfirm reads MaxNumberOfBlockLength from the
 * confirm and stores it in MaxBlockLength, where later transfer steps can read it.
 */
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestDownload;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using RequestDownload = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.RequestDownload;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Request download
    /// ISO 14229-1 sect. 15.2.
    /// </summary>
    internal class RequestDownloadTask : ServiceTask
    {
        private readonly byte dataFormatIdentifier;

        /// <summary>
        /// Number of bytes in the memoryAddress parameter. CurrentlyNot used.
        /// </summary>
        private const int AddressLength = 4;

        /// <summary>
        /// Number of bytes in the memorySize parameter.
        /// </summary>
        private const int SizeLength = 4;

        private readonly ulong size;

        /// <summary>
        /// Keeps its initial value of 1 unless a confirm of type RequestDownload.ConfirmParams
        /// arrives.
        /// </summary>
        internal ulong MaxBlockLength { get; private set; } = 1;

        internal RequestDownloadTask(IApplicationLayerProvider provider, ushort ta, TAType taType, byte dataFormatIdentifier, byte memoryIdentifier, uint address, ulong size, int priority)
            : base(provider, (byte)ServiceIdentifier.RequestDownload, ta, taType, false, priority)
        {            
            this.dataFormatIdentifier = dataFormatIdentifier;
            this.MemoryIdentifier = memoryIdentifier;
            this.Address = address;
            this.size = size;
        }

        protected override string LocalToString(int nestingLevel)
        {
            // The x4 format pads the address to at least four hex digits. Longer addresses print
            // in full.
            return $"{base.LocalToString(nestingLevel)}, Memory={MemoryIdentifier}, Address=0x{Address:x4}, Size={size}";
        }

        /// <summary>
        /// See base class.
        /// </summary>
        protected override void ExecuteRequest()
        {
            RequestDownload.RequestParams parameters = new RequestDownload.RequestParams();
            parameters.AddressInfo = new AI(sa, ta, taType);
            parameters.DataFormatIdentifyer = this.dataFormatIdentifier;
            // Five address bytes are sent because AssembleAddress places the memory identifier
            // byte above the four address bytes.
            parameters.BytesInAddress = 5;
            // The size is declared as SizeLength (4) bytes, while the size field itself is a
            // ulong.
            parameters.BytesInSize = (byte)SizeLength;
            parameters.Address = AssembleAddress();
            parameters.Size = size;

            AppLayer.RequestDownload.Request(parameters, BeforeSendingRequest);            
        }

        internal byte MemoryIdentifier { get; }

        internal uint Address { get; }

        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            RequestDownload.ConfirmParams specificParameters = parameters as RequestDownload.ConfirmParams;
            if (specificParameters != null)
            {
                // Only a confirm of the right type updates the length. Any other type still
                // returns true and leaves the previous value.
                MaxBlockLength = specificParameters.MaxNumberOfBlockLength;
            }

            return true;
        }

        /// <summary>
        /// Example: with Address 0x00012000 and MemoryIdentifier 0x02, the identifier is shifted to
        /// 0x200000000, and ORing the two gives 0x200012000, five significant bytes.
        /// </summary>
        private ulong AssembleAddress()
        {
            // Address is '4' bytes.
            // MemoryIdentifier is '1' byte.
            return Address | ((ulong)MemoryIdentifier << 32);
        }
    }
}
