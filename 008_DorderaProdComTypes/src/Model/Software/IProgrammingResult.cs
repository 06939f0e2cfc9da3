/*
 * Programming outcome: a main error plus separate error lists for the pre-programming and
 * post-programming stages.
 */
using Dordera.ProdCom.Types.Model.Error;
using System.Collections.Generic;
using System;

namespace Dordera.ProdCom.Types.Model.Software
{
    public interface IProgrammingResult : IEquatable<IProgrammingResult>
    {
        public IProdComError Error { get; }

        public IReadOnlyList<IProdComError> PreProgrammingResult { get; }

        public IReadOnlyList<IProdComError> PostProgrammingResult { get; }
    }
}
