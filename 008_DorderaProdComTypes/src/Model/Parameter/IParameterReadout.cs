/*
 * Readout of one parameter across nodes: an overall error plus a list of per-node value readouts,
 * each with its own source node, value and error.
 */
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Model.Node;
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IParameterReadout : IEquatable<IParameterReadout>
    {
        public IParameterIdentifier ParameterIdentifier { get; }

        public IProdComError ReadoutError { get; }

        public IReadOnlyList<INodeValueParameterReadout> ValueList { get; }
    }
}
