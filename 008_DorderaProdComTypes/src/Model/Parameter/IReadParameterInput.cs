/*
 * Read request for one parameter on a list of nodes, optionally narrowed by read type and
 * parameter group names.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IReadParameterInput : IEquatable<IReadParameterInput>
    {
        public IParameterIdentifier ParameterIdentifier { get; }

        public IReadOnlyList<INodeIdentifier> NodeIdentifiers { get; }

        /// <summary>
        /// Nullable, so null means no read type was given, which is distinct from
        /// ReadParameterType.Unknown (0).
        /// </summary>
        public ReadParameterType? ReadParameterType { get; }

        public IReadOnlyList<string> ParameterGroups { get; }
    }
}
