/*
 * Request to control one parameter on one node: which parameter, which node, the control action to
 * take and the value to apply with it.
 */
using System;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Value;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IControlParameterInput : IEquatable<IControlParameterInput>
    {
        public IParameterIdentifier ParameterIdentifier { get; }

        public INodeIdentifier NodeIdentifier { get; }

        public ControlAction ControlAction { get; }

        public IValue Value { get; }
    }
}
