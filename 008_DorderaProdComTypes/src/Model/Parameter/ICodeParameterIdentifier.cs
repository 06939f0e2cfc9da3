/*
 * Parameter identifier keyed by a string code rather than a number.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface ICodeParameterIdentifier : IParameterIdentifier, IEquatable<ICodeParameterIdentifier>
    {
        public string Code { get; }
    }
}
