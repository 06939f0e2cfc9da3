/*
 * Base parameter identifier; Type tells which kind (Doid, Pid, Ppid, Pgn) it is.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IParameterIdentifier : IEquatable<IParameterIdentifier>
    {
        public ParameterType Type { get; }
    }
}
