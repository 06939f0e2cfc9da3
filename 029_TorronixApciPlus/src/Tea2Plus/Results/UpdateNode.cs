using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Results;

/// <summary>
/// Parameters written to one node in a parameter update.
/// </summary>
public class UpdateNode : IUpdateNode
{
    private List<Tea2PlusParameter> parameters;

    /// <summary>
    /// The list is kept by reference, so later changes made by the caller show through Parameters.
    /// </summary>
    public UpdateNode(INodeId nodeId, List<Tea2PlusParameter> parameters)
    {
        NodeId = nodeId;
        this.parameters = parameters;
    }

    public UpdateNode(INodeId nodeId)
    {
        NodeId = nodeId;
        parameters = new List<Tea2PlusParameter>();
    }

    public INodeId NodeId { get; private set; }
    /// <summary>
    /// A new wrapper is built on every access, over the same underlying list.
    /// </summary>
    public ParameterCollection Parameters => new ParameterCollection(parameters);

    /// <summary>
    /// Number of ECU resets that has been made to complete the parameter update.
    /// This number also takes error recovery procedures (if any) into account.
    /// If the update is completed without any error recovery the value should be one.
    /// </summary>
    public int EcuResets { get; internal set; }

    ReadOnlyCollection<IParameter> IUpdateNode.Parameters => parameters.Cast<IParameter>().ToList().AsReadOnly();
}
