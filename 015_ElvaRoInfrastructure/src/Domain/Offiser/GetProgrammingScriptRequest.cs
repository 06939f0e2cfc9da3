namespace ElvaRo.Infrastructure.Domain.Offiser;

/// <summary>
/// Aggregates information yielded from VHC, such as a vehicle to be handled, VIN, supported protocols, actions and related components/products.
/// </summary>
public class GetProgrammingScriptRequest
{
    public Guid OperationId { get; set; }

    /// <summary>
    /// Gets or sets the product to be handled, a vehicle for instance.
    /// </summary>
    public Product Product { get; set; }

    /// <summary>
    /// Gets or sets the operations to be performed.
    /// </summary>
    public Operation Operation { get; set; }

    /// <summary>
    /// Gets or sets the nodes to be handled.
    /// </summary>
    public IReadOnlyList<INodeIdentifier> RequestedNodeIdentifiers { get; set; }

    /// <summary>
    /// Gets or sets the communication adapter.
    /// </summary>
    public IAdapter Adapter { get; set; }

    public string Language { get; set; }

    public string UserOperationNumber { get; set; }

    public string RepairOrderNumber { get; set; }

    /// <summary>
    /// Null leaves DoIP support unstated, which is distinct from an explicit false.
    /// </summary>
    public bool? IsDoipSupported { get; set; }

    /// <summary>
    /// These lists hold identifiers only, not full node data. Each identifier reports its own
    /// protocol.
    /// </summary>
    public IReadOnlyList<INodeIdentifier> RemovedNodes { get; set; }

    public IReadOnlyList<INodeIdentifier> NodesToBeReplaced { get; set; }
}
