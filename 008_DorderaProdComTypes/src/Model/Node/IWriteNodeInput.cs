/*
 * Input for writing a node: the programming package to apply plus a programming script id string.
 */
using System;
using Dordera.ProdCom.Types.Model.Software;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface IWriteNodeInput : IEquatable<IWriteNodeInput>
    {
        public INodeProgrammingPackage NodeProgrammingPackage { get; }

        public string ProgrammingScriptId { get; }
    }
}
