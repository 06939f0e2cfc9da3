/*
 * Parameter identifier made of a Pgn string and an Spn string.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IPgnParameterIdentifier : IParameterIdentifier, IEquatable<IPgnParameterIdentifier>
    {
        public string Pgn { get; }

        public string Spn { get; }
    }
}
