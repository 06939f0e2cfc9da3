using System;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Software;

namespace Dordera.ProdCom.Types.Services.ProductService;

/// <summary>
/// List of responses to a write node command.
/// </summary>
public interface IWriteNodeResponse : IEquatable<IWriteNodeResponse>, IResponse
{
    /// <summary>
    /// The protocol used for the write, alongside its programming result.
    /// </summary>
    public CommunicationProtocol CommunicationProtocol { get; }

    public IProgrammingResult ProgrammingResult { get; }
}
