/*
 * Result of a control request: the parameter identifier, an error object, and the parameter's
 * current value.
 */
using Dordera.ProdCom.Types.Model.Error;
using Dordera.ProdCom.Types.Model.Value;
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IControlParameterReadout : IEquatable<IControlParameterReadout>
    {
        public IParameterIdentifier ParameterIdentifier { get; }

        public IProdComError ReadoutError { get; }

        public IValue CurrentValue { get; }
    }
}
