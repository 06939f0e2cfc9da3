/*
 * Answers a node information request with a session id and the node data split by protocol: ISO
 * 14229, J1587 and J1939.
 */
using System;

namespace ProdComOnline.Types.Features.NodeInformation
{
    public interface INodeInformationResponse : IResponse, IEquatable<INodeInformationResponse>
    {
        string SessionId { get; }
        IIso14229Information Iso14229Information { get; }
        IJ1587Information J1587Information { get; }
        IJ1939Information J1939Information { get; }
    }
}
