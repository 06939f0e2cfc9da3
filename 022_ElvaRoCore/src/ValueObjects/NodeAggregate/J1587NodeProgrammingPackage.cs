using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public class J1587NodeProgrammingPackage : IJ1587NodeProgrammingPackage
{
    public IReadOnlyList<string> ContentReferenceList { get; set; }
    public IJ1587Node Node { get; set; }
    public IReadOnlyDictionary<string, string> SoftwarePackageReferences { get; set; }
    /// <summary>
    /// Nullable: null leaves the programming speed choice open.
    /// </summary>
    public bool? ForceLowSpeedProgramming { get; set; }
    public IReadOnlyList<IWriteParameterInput> PatchableParameters { get; set; }

    INode INodeProgrammingPackage.Node => Node;
}
