/*
 * Pairs an error object with the parameter identifier that error concerns.
 */
using Dordera.ProdCom.Types.Model.Error;
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IWriteParameterError : IEquatable<IWriteParameterError>
    {
        public IProdComError Error { get; }

        public IParameterIdentifier ParameterIdentifier { get; }
    }
}
