/*
 * Reads one memory range from a node with the ISO 14229 ReadMemoryByAddress service, always using
 * physical addressing. The constructor checks the range size and stores the optional timing
 * parameters. When the task executes, it builds the request from MemoryRange. It then sends the
 * request with those timing parameters. A matching confirmation fills DataRecord.
 */
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using ReadMemoryByAddress = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadMemoryByAddress;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

/// <summary>
/// Tea2Read Read Memory By Address task.
/// </summary>
internal class ReadMemoryByAddressTask : ServiceTask
{
    /// <summary>
    /// Used by the constructor's range check to report a rejected size.
    /// </summary>
    private static readonly BothLogs log = new(new DoubleLog(typeof(ReadMemoryByAddressTask)));

    public Tea2PlusMemoryRange MemoryRange { get; private set; }
    public byte[]? DataRecord { get; private set; }
    /// <summary>
    /// May be null. It is passed unchanged with every request.
    /// </summary>
    private readonly TimingParameters? timingParameters;

    /// <summary>
    /// Read Memory By Address task constructor.
    /// </summary>
    internal ReadMemoryByAddressTask(IDiagnosticServices appLayer, ushort sa, ushort ta, Tea2PlusMemoryRange memoryRange, int priority,
        TimingParameters? timingParameters)
        : base(appLayer, appLayer.ReadMemoryByAddress, sa, ta, TAType.Physical, priority)
    {
        this.timingParameters = timingParameters;
        // The size must be strictly below 0x0FFF, so 0x0FFE is accepted and 0x0FFF is rejected.
        Checking.Check.InRange.Require(log, memoryRange.Size < 0x0FFF, "memoryRange.Size", memoryRange.Size,
            "Invalid size for ReadMemoryByAddress.");

        // Stays null until a ReadMemoryByAddress confirmation arrives.
        DataRecord = null;
        MemoryRange = memoryRange;
    }

    /// <summary>
    /// Read Memory By Address Request
    /// </summary>
    protected override void ExecuteRequest()
    {
        AppLayer.ReadMemoryByAddress.Request(CreateRequestParams(), timingParameters, BeforeSendingRequest);
    }

    private ReadMemoryByAddress.RequestParams CreateRequestParams()
    {
        // The address field is declared one byte longer than
        // Tea2PlusMemoryAddress.AddressByteLength. The size field uses
        // Tea2PlusMemoryRange.SizeByteLength bytes.
        return new ReadMemoryByAddress.RequestParams()
        {
            AddressInfo = new AI(sa, ta, taType),
            Address = MemoryRange.Tea2PlusMemoryAddress.ToULong(),
            BytesInAddress = (byte)(Tea2PlusMemoryAddress.AddressByteLength + 1),
            Size = MemoryRange.Size,
            BytesInSize = Tea2PlusMemoryRange.SizeByteLength,
        };
    }

    protected override bool HandleConfirm(BaseConfirmParams parameters)
    {
        var confirm = parameters as ReadMemoryByAddress.ConfirmParams;
        // Any other confirmation type leaves DataRecord at its previous value. The method still
        // returns true.
        if (confirm is not null)
        {
            DataRecord = confirm.DataRecord;
        }

        return true;
    }
}
