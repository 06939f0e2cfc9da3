/*
 * Parameter identifier holding a single integer Number.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IPidParameterIdentifier : IParameterIdentifier, IEquatable<IPidParameterIdentifier>
    {
        public int Number { get; }
    }
}
