/*
 * Sends a ReadDataByIdentifier request (service 0x22) for a set of data identifiers and collects
 * the answers. The diagnostic-services constructors build an address from source, target,
 * addressing type and an optional ae, and they may carry timing parameters. The provider
 * constructor passes the service id to the base instead. ExecuteRequest rebuilds the request
 * parameters and sends them, and the base class then calls HandleConfirm or HandleNegativeConfirm.
 * These store positive confirms and negative-response exceptions in separate lists. Callers read
 * those lists as copies, take exactly one entry for physical requests, or pop them.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDataByIdentifier;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal class ReadDataByIdentifierTask : ServiceTask
{
    private const byte ReadDataByIdentifierServiceId = 0x22;

    public IEnumerable<ushort> Dids { get; private set; }
    public RequestParams RequestParameters { get; private set; }

    private readonly TimingParameters? timingParameters;
    private readonly PopableList<ConfirmParams> positiveConfirms = new();
    private readonly PopableList<Iso14229NegativeResponseException> negativeConfirms = new();
    /// <summary>
    /// Optional address extension; null makes CreateRequestParams use the address form without it.
    /// </summary>
    private ushort? ae;

    public ReadDataByIdentifierTask(
        IDiagnosticServices appLayer,
        ushort sa,
        ushort ta,
        TAType taType,
        IEnumerable<ushort> dids,
        int priority)
        : this(appLayer, sa, ta, taType, dids, null, priority) { }

    public ReadDataByIdentifierTask(
        IDiagnosticServices appLayer,
        ushort sa,
        ushort ta,
        TAType taType,
        IEnumerable<ushort> dids,
        TimingParameters timingParameters,
        int priority)
        : this(appLayer, sa, ta, taType, dids, (TimingParameters?)timingParameters, priority) { }

    /// <summary>
    /// Shared by the diagnostic-services constructors; it builds RequestParameters at once from the
    /// DIDs and the addressing already passed to the base.
    /// </summary>
    private ReadDataByIdentifierTask(
        IDiagnosticServices appLayer,
        ushort sa,
        ushort ta,
        TAType taType,
        IEnumerable<ushort> dids,
        TimingParameters? timingParameters,
        int priority)
        : base(appLayer, (IServiceBase)appLayer.ReadDataByIdentifier, sa, ta, taType, priority)
    {
        this.Dids = dids;
        this.timingParameters = timingParameters;
        RequestParameters = CreateRequestParams();
    }

    public ReadDataByIdentifierTask(
        IDiagnosticServices appLayer,
        ushort sa,
        ushort ta,
        TAType taType,
        ushort ae,
        IEnumerable<ushort> dids,
        int priority)
        : this(appLayer, sa, ta, taType, dids, null, priority)
    {
        // Assigned after the chained constructor has already built RequestParameters without it,
        // so the ae only reaches the request when ExecuteRequest rebuilds the parameters.
        this.ae = ae;
    }

    /// <summary>
    /// Passes the raw service id and a false flag to the base and stores only the DIDs; no timing
    /// parameters are set, and RequestParameters is first built in ExecuteRequest.
    /// </summary>
    public ReadDataByIdentifierTask(
        IApplicationLayerProvider provider,
        ushort ta,
        TAType taType,
        IEnumerable<ushort> dids,
        int priority)
        : base(
            provider,
            ReadDataByIdentifierServiceId,
            ta,
            taType,
            false,
            priority)
    {
        this.Dids = dids;
    }

    private RequestParams CreateRequestParams()
    {
        // The DIDs are copied into an array at build time, so the enumerable is read again on
        // every rebuild; a positive response is always requested.
        RequestParams parameters = new()
        {
            AddressInfo = ae.HasValue
                ? new AI(sa, ta, taType, ae.Value)
                : new AI(sa, ta, taType),
            DataIdentifier = Dids.ToArray(),
            SuppressPositiveResponse = false,
        };
        return parameters;
    }

    public ConfirmParams? SinglePositiveConfirm
    {
        get
        {
            // Single-entry access is checked against physical addressing; SingleOrDefault returns
            // null when nothing is stored and throws when more than one entry is.
            Check.AsExpected.Assert(log, taType == TAType.Physical, TAType.Physical, taType, "TAType.");
            return PositiveConfirms.SingleOrDefault();
        }
    }

    /// <summary>
    /// ToList returns a copy and leaves the stored confirms in place, unlike PopPositiveConfirms.
    /// </summary>
    public List<ConfirmParams> PositiveConfirms => positiveConfirms.ToList();

    public Iso14229NegativeResponseException? SingleNegativeConfirm
    {
        get
        {
            Check.AsExpected.Assert(log, taType == TAType.Physical, TAType.Physical, taType, "TAType.");
            return NegativeConfirms.SingleOrDefault();
        }
    }

    public List<Iso14229NegativeResponseException> NegativeConfirms => negativeConfirms.ToList();

    public List<ConfirmParams> PopPositiveConfirms()
    {
        return positiveConfirms.Pop();
    }

    public List<Iso14229NegativeResponseException> PopNegativeConfirms()
    {
        return negativeConfirms.Pop();
    }


    protected override bool HandleNegativeConfirm(
        NegativeConfirmParams parameters,
        Iso14229NegativeResponseException exception)
    {
        SaveNegativeConfirm(exception);
        // The negative response is always stored; the returned flag is false only when the task
        // was already concluded by timeout.
        return !IsConcludedByTimeout;
    }

    private void SaveNegativeConfirm(Iso14229NegativeResponseException exception)
    {
        // Attaches the request payload to the exception so it records what was asked for.
        exception.ParameterData = GetMessageParameterData();
        negativeConfirms.Add(exception);
    }

    private byte[] GetMessageParameterData()
    {
        // Rebuilds the request message and drops its first byte, the service id, leaving only the
        // parameter bytes.
        return RequestParameters
            .GetMessage(ReadDataByIdentifierServiceId)   // Get request
            .Skip(1)                        // Remove the service id
            .ToArray();
    }

    protected override bool HandleConfirm(BaseConfirmParams parameters)
    {
        SavePositiveConfirm(parameters as ConfirmParams);
        // Every positive confirm is kept, and the handler always returns true.
        return true;
    }

    private void SavePositiveConfirm(ConfirmParams parameters)
    {
        positiveConfirms.Add(parameters);
    }

    private static readonly BothLogs log = new(new DoubleLog(typeof(ReadDataByIdentifierTask)));


    protected override void ExecuteRequest()
    {
        // Rebuilt before each send so the current DIDs and ae are used; the stored
        // RequestParameters then match what GetMessageParameterData reports for negative
        // responses.
        RequestParameters = CreateRequestParams();
        AppLayer.ReadDataByIdentifier.Request(
            RequestParameters,
            timingParameters,
            BeforeSendingRequest);
    }
}
