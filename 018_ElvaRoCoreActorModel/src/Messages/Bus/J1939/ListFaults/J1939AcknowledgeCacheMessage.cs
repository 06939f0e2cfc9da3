/*
 * Carries a J1939 acknowledgement cache keyed by IJ1939AcknowledgeCacheKey; the dictionary itself
 * is stored, not copied, and remains writable through its IDictionary type.
 */
using System.Collections.Generic;
using ElvaRo.Core.J1939.Engine;

namespace ElvaRo.Core.ActorModel.Messages.Bus.J1939.ListFaults;

internal class J1939AcknowledgeCacheMessage : MessageBase
{
    #region Constructors

    public J1939AcknowledgeCacheMessage
    (
        IDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> acknowledgeCache
    )
    {
        AcknowledgeCache = acknowledgeCache;
    }

    #endregion

    #region Properties

    public IDictionary<IJ1939AcknowledgeCacheKey, J1939Acknowledge> AcknowledgeCache { get; }

    #endregion
}
