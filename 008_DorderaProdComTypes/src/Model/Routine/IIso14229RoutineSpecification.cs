/*
 * ISO 14229 routine specification that adds a diagnostic object identifier string.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Routine
{
    public interface IIso14229RoutineSpecification : IRoutineSpecification, IEquatable<IIso14229RoutineSpecification>
    {
        public string DiagnosticObjectIdentifier { get; }
    }
}
