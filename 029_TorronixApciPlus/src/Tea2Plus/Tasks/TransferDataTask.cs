/*
 * Sends one ISO 14229 TransferData request that carries a data block and its block sequence
 * counter to a target address, with the positive response not suppressed, and accepts any
 * confirmation. While the task's TimeMonitor is on, Statistics reports the block's counter, size,
 * measured ticks and total resend count.
 */
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using TransferData = Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.TransferData;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class TransferDataTask : ServiceTask
{
    private readonly byte sequenceCounter;
    private readonly byte[] data;

    /// <summary>
    /// Wraps the application layer and source address in an ApplicationLayerProvider and delegates
    /// to the provider constructor.
    /// </summary>
    internal TransferDataTask(IDiagnosticServices appLayer, ushort sa, ushort ta, TAType taType, byte sequenceCounter, byte[] data, int priority)
    : this(new ApplicationLayerProvider(appLayer, sa), ta, taType, sequenceCounter, data, priority)
    {
    }

    /// <summary>
    /// Passes the TransferData service id and false for suppressing the positive response.
    /// </summary>
    internal TransferDataTask(IApplicationLayerProvider provider, ushort ta, TAType taType, byte sequenceCounter, byte[] data, int priority)
    : base(provider, (byte)ServiceIdentifier.TransferData, ta, taType, false, priority)
    {
        this.sequenceCounter = sequenceCounter;
        this.data = data;
    }

    /// <summary>
    /// Returns null when there is no monitor or it is off. Size is cast to ushort, so a 70000-byte
    /// block would show as 4464.
    /// </summary>
    internal TransferDataItem? Statistics
    {
        get
        {
            if (TimeMonitor != null && TimeMonitor.IsOn)
            {
                return new TransferDataItem()
                {
                    BlockSequenceCounter = sequenceCounter,
                    Size = (ushort)data.Length,
                    TickCount = MeasuredTicks,
                    NumberOfResends = ServiceStatistics.TotalNumberOfResends
                };
            }

            return null;
        }
    }

    #region Protected Members

    #region Overridden Methods

    /// <summary>
    /// Returns true for any confirmation; the reply is not inspected.
    /// </summary>
    protected override bool HandleConfirm(Communication.ApplicationLayerBase.BaseConfirmParams parameters)
    {
        return true;
    }

    protected override void ExecuteRequest()
    {
        // The address info is built from the sa, ta and taType that the base holds for this
        // request.
        TransferData.RequestParams requestParams = new()
        {
            AddressInfo = new AI(sa, ta, taType),
            BlockSequenceCounter = sequenceCounter,
            Data = data
        };
        AppLayer.TransferData.Request(requestParams, BeforeSendingRequest);
    }

    #endregion

    #endregion
}
