using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

/// <summary>
/// Information about an error relating to a request or an indication.
/// </summary>
public class TimeoutInfo
{
    /// <summary>
    /// Specifies whether this timeout has happened on a request or an indication.
    /// </summary>
    public AI SDU;

    /// <summary>
    /// Starts as the negative response service identifier when not assigned.
    /// </summary>
    public ServiceIdentifier SI = ServiceIdentifier.NegativeResponseserviceIdentifier;

    /// <summary>
    /// The specific timeout number; ISO 15765-3 defines a number of such timeouts (see 9.2, 9.3).
    /// </summary>
    public TimeoutType TimeoutType;

    /// <summary>
    /// May be null if the problem did not involve an exception (eg. timeout).
    /// </summary>
    public Exception exception;

    /// <summary>
    /// Determines whether this timeout Concerns a certain request.
    /// </summary>
    public bool ConcernsRequest(AI ai)
    {
        // Request-side types compare the whole AI with SDU; indication-side types match on swapped
        // addresses, since a response comes back from the request's target.
        switch (TimeoutType)
        {
            case TimeoutType.DontKnow:
            case TimeoutType.ConnectionClosed:
                return RequestConcernsRequest(ai);
            case TimeoutType.MessageNotSentAfterRetries:
            case TimeoutType.NoResponseAfterRetries:
            case TimeoutType.OkToSendNextMessage:
            case TimeoutType.ErrorNetworkLayerMissedConfirm:
            case TimeoutType.ErrorNetworkLayerMissedIndicationAfterFF:
                return RequestConcernsRequest(ai);
            case TimeoutType.ErrorNetworkLayer:
            case TimeoutType.ErrorInServerResponseMessageDataFormat:
            case TimeoutType.Nrc78Timeout:
                return IndicationConcernsRequest(ai);
            default:
                // Any TimeoutType not listed throws, so a new enum value must be added to one of
                // the groups.
                throw new ArgumentOutOfRangeException(string.Format("Unexpected TimeoutType value: {0}.",
                    TimeoutType));
        }
    }

    private bool RequestConcernsRequest(AI ai)
    {
        return SDU.Equals(ai);
    }

    /// <summary>
    /// Matches when SDU's target is the request's source; for a physical request SDU's source must
    /// also be the request's target, while a functional request accepts any source.
    /// </summary>
    private bool IndicationConcernsRequest(AI ai)
    {
        if (SDU.TA != ai.SA)
        {
            return false;
        }
        if (ai.TAType == TAType.Physical && SDU.SA != ai.TA)
        {
            return false;
        }
        return true;
    }

    /// <inheritdoc />
    public override string ToString()
    {
        // Prints "null" when there is no exception.
        return string.Format("TimeOutEvent Type: {0}. AI: {1} Exception: {2}",
            TimeoutType, SDU, exception != null ? exception.Message : "null");
    }
}
