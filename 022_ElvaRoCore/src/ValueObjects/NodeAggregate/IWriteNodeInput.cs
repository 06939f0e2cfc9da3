namespace ElvaRo.Core.ValueObjects.NodeAggregate
{
    /// <summary>
    /// Pairs a package with a script id, given as a string rather than a script object.
    /// </summary>
    public interface IWriteNodeInput
    {
        /// <summary>
        /// The <see cref="INodeProgrammingPackage"/> to program to the ECU.
        /// </summary>
        INodeProgrammingPackage NodeProgrammingPackage { get; }

        /// <summary>
        /// The <see cref="ProdCom.Core.ValueObjects.ScriptAggregate.IProgrammingScript"/> to use during the programming.
        /// </summary>
        string ProgrammingScriptId { get; }
    }
}
