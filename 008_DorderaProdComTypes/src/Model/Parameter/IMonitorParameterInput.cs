/*
 * Monitoring request for one whole node plus the list of parameter identifiers to watch on it.
 */
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;
using System;

namespace Dordera.ProdCom.Types.Model.Parameter
{
    public interface IMonitorParameterInput : IEquatable<IMonitorParameterInput>
    {
        public INode Node { get; }

        public IReadOnlyList<IParameterIdentifier> ParameterIdentifiers { get; }
    }
}
