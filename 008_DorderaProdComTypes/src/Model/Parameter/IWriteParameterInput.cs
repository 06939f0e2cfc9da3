/*
 * Write request: the parameter identifier, the value to write and the identifier of the target
 * node.
 */
using System;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Value;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IWriteParameterInput : IEquatable<IWriteParameterInput>
    {
        public IParameterIdentifier ParameterIdentifier { get; }

        public IValue Value { get; }

        public INodeIdentifier NodeIdentifier { get; }
    }
}
