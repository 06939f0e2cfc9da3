/*
 * Two node-programming packages share INodeProgrammingPackage, one for ISO 14229 nodes and one for
 * J1587 nodes. Each holds a list of content references and a protocol-specific node, exposes that
 * node as a plain INode through an explicit interface member, and fixes its CommunicationProtocol.
 * The ISO 14229 form adds a software package XML string and programming flags. The J1587 form adds
 * software package references, a low-speed flag and a list of patchable parameters.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Software;

public class Iso14229NodeProgrammingPackage : ValueObjectBase<Iso14229NodeProgrammingPackage, IIso14229NodeProgrammingPackage, INodeProgrammingPackage>, IIso14229NodeProgrammingPackage
{
    public IReadOnlyList<string> ContentReferenceList { get; set; } = default!;

    /// <summary>
    /// Returns the typed Node property, so callers holding INodeProgrammingPackage see the same
    /// object without a second field.
    /// </summary>
    INode INodeProgrammingPackage.Node => Node;

    [JsonConverter(typeof(NodeConverter))]
    public IIso14229Node Node { get; set; } = default!;

    public string SoftwarePackageXml { get; set; } = default!;

    public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.ISO14229;

    /// <inheritdoc />
    public bool EraseSoftware { get; set; }

    /// <inheritdoc />
    public bool IgnorePblProgrammingStep { get; set; }

    /// <summary>
    /// A nullable bool with three states: unset, true and false.
    /// </summary>
    public bool? ForceCanProgramming { get; set; }
}

public class J1587NodeProgrammingPackage : ValueObjectBase<J1587NodeProgrammingPackage, IJ1587NodeProgrammingPackage, INodeProgrammingPackage>,
                                           IJ1587NodeProgrammingPackage
{
    /// <summary>
    /// Same explicit bridge as in the ISO 14229 package: the typed J1587 node is returned as INode.
    /// </summary>
    INode INodeProgrammingPackage.Node => Node;
    /// <summary>
    /// The content of a programming package is a collection of Software Packages
    /// </summary>
    public IReadOnlyList<string> ContentReferenceList { get; set; } = default!;

    [JsonConverter(typeof(NodeConverter))]
    public IJ1587Node Node { get; set; } = default!;

    // set default to empty dictionary, no default in properties in attribute in middleware service
    public IDictionary<string, string> SoftwarePackageReferences { get; set; } = new Dictionary<string, string>();

    /// <inheritdoc />
    public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1587;

    /// <inheritdoc />
    public bool? ForceLowSpeedProgramming { get; set; }

    /// <inheritdoc />
    [JsonProperty(ItemConverterType = typeof(WriteParameterInputConverter))]
    public IReadOnlyList<IWriteParameterInput>? PatchableParameters { get; set; }
}
