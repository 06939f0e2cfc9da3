using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Model.Value;
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    /// <summary>
    /// Value of a parameter from one unit.
    /// </summary>
    public interface INodeValueParameterReadout : IEquatable<INodeValueParameterReadout>
    {
        public IValue Value { get; }

        /// <summary>
        /// Unit the value came from; a read across units gives one of these each.
        /// </summary>
        public INodeIdentifier SourceNodeIdentifier { get; }

        /// <summary>
        /// Set when this unit's read failed.
        /// </summary>
        public IProdComError ReadoutError { get; }

        public bool IsDefault { get; } // Useful for NBR 6v6 to know if a sgw parameter is defaulted
    }
}
