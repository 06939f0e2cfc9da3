/*
 * Parameter identifier holding a single integer Number.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IPpidParameterIdentifier : IParameterIdentifier, IEquatable<IPpidParameterIdentifier>
    {
        public int Number { get; }
    }
}
