using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Value;
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    /// <summary>
    /// A parameter value with the units it applies to.
    /// </summary>
    public interface IParameter : IEquatable<IParameter>
    {
        // As this interface was designed from an obsolete architecture,
        // the ParameterIdentifier methods need to be declared in each hierarchy lines, not at the top

        public IParameterIdentifier ParameterIdentifier { get; }

        /*
         * NodeValueParameterReadout is not present here because controllers do not support a Cache in such an abstraction level
         */
        public IValue Value { get; }

        /// <summary>
        /// Units the value applies to; may be several.
        /// </summary>
        public IReadOnlyList<INodeIdentifier> NodeIdentifiers { get; }
    }
}
