/*
 * Sends one memory write request for a single memory range and its data record. The constructor
 * rejects null arguments, a record whose length differs from the range size, and sizes at or above
 * a limit derived from the address and size field lengths. ExecuteRequest fills the request
 * parameters from the range and passes them to the application layer's write service. CreateNew
 * builds a fresh, unexecuted copy with the same target, range and data.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using WriteMemoryByAddress = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.WriteMemoryByAddress;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class WriteMemoryByAddressTask : ServiceTask
    {
        private static readonly BothLogs log = new(new DoubleLog(typeof(WriteMemoryByAddressTask)));

        private Tea2PlusMemoryRange memoryRange;

        internal WriteMemoryByAddressTask(IDiagnosticServices appLayer, ushort sa, ushort ta, Tea2PlusMemoryRange memoryRange, byte[] dataRecord, int priority)
            : base(appLayer, appLayer.WriteMemoryByAddress, sa, ta, TAType.Physical, priority)
        {
            Check.NotNull.Require(log, memoryRange, nameof(memoryRange));
            Check.NotNull.Require(log, dataRecord, nameof(dataRecord));

            // Ceiling on the data size once the address field (one byte longer than
            // AddressByteLength) and the size field are subtracted from 4094; the size must be
            // strictly below it.
            int maxLength = 4094 - (Tea2PlusMemoryAddress.AddressByteLength + 1) - Tea2PlusMemoryRange.SizeByteLength;

            Check.InRange.Require(log, memoryRange.Size < maxLength, nameof(memoryRange) + "." + nameof(Tea2PlusMemoryRange.Size), memoryRange.Size, "Invalid size for WriteMemoryByAddress.");
            Check.Require(log, memoryRange.Size == dataRecord.Length, nameof(dataRecord), "dataRecord is {0} bytes, should be {1} bytes", dataRecord.Length, memoryRange.Size);

            this.memoryRange = memoryRange;
            DataRecord = dataRecord;
        }

        /// <summary>
        /// This method is to be used for internal purposes only.
        /// </summary>
        /// <returns></returns>
        public WriteMemoryByAddressTask CreateNew()
        {
            // Reuses the addressing, range, data record and priority, so a failed write can be
            // retried as a new task; the address type is again Physical.
            return new WriteMemoryByAddressTask(AppLayer, sa, ta, memoryRange, DataRecord, Priority);
        }

        protected override bool HandleConfirm(BaseConfirmParams parameters)
        {
            // Every confirmation is accepted without its parameters being inspected.
            return true;
        }

        protected override void ExecuteRequest()
        {
            WriteMemoryByAddress.RequestParams parameters = new WriteMemoryByAddress.RequestParams();

            parameters.AddressInfo = new AI(sa, ta, taType);
            parameters.Address = memoryRange.Tea2PlusMemoryAddress.ToULong();
            // The address is sent with one byte more than AddressByteLength, the same length the
            // constructor's size limit subtracts.
            parameters.BytesInAddress = (byte)(Tea2PlusMemoryAddress.AddressByteLength + 1);
            parameters.Size = memoryRange.Size;
            parameters.BytesInSize = Tea2PlusMemoryRange.SizeByteLength;
            parameters.DataRecord = DataRecord;

            AppLayer.WriteMemoryByAddress.Request(parameters, BeforeSendingRequest);
        }

        public Tea2PlusMemoryRange MemoryRange { get { return memoryRange; } }
        public byte[] DataRecord { get; }
    }
}
