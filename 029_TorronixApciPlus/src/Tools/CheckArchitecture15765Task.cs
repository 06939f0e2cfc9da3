/*
 * Probes for an ISO 15765 node by sending the request built by the TesterPresentTask base as a
 * functional request to the broadcast address of the connection that belongs to the given
 * application layer. A positive or a negative response both set the found flag, and the negative
 * one also sets WasNegativeConfirm. Either path lets a concludable application layer end its
 * functional request handler before the task completes. With no application layer nothing is sent
 * and GetResult stays false.
 */
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Tasks;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tools;

internal class CheckArchitecture15765Task : TesterPresentTask
{
    private bool found;
    private bool wasNegativeConfirm;

    public CheckArchitecture15765Task(IDiagnosticServices? appLayer, ushort sa, TimingParameters timingParameters,
        int priority)
        : base(appLayer, sa,
            ConnectionToAddress<BroadcastAddress>.Instance.Get(
                Tea2PlusContext.CommunicationBroker.GetConnection(appLayer)),
            TAType.Functional, false, timingParameters, priority)
    {
    }

    internal bool WasNegativeConfirm => wasNegativeConfirm;

    internal bool GetResult()
    {
        return found;
    }

    protected override void ExecuteRequest()
    {
        if (AppLayer == null)
        {
            Set(TaskState.Completed);
        }
        else
        {
            base.ExecuteRequest();
        }
    }

    protected override bool ConcludeWithLog(Exception? exception)
    {
        // Returns false only for timeout and communication exceptions; a null exception or any
        // other exception type gives true.
        return exception is not (CommunicationTimeoutException or CommunicationException);
    }

    protected override bool HandleConfirm(BaseConfirmParams parameters)
    {
        found               = true;
        if ((object)AppLayer is IConcludable concludable)
        {
            concludable.ConcludeFunctionalRequestHandler();
        }

        Conclude(TaskState.Completed);
        return true;
    }

    protected override bool HandleNegativeConfirm(NegativeConfirmParams parameters,
        Iso14229NegativeResponseException exception)
    {
        // A negative response still shows that a node answered, so it counts as found.
        wasNegativeConfirm = true;
        found              = true;
        if ((object)AppLayer is IConcludable concludable)
        {
            concludable.ConcludeFunctionalRequestHandler();
        }

        Conclude(TaskState.Completed);
        return true;
    }
}
