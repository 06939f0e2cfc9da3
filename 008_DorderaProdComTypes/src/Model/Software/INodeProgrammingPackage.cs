/*
 * Base programming package: the node to program and its list of content reference strings.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Software
{
    public interface INodeProgrammingPackage : IEquatable<INodeProgrammingPackage>
    {
        public IReadOnlyList<string> ContentReferenceList { get; }

        public INode Node { get; }
    }
}
