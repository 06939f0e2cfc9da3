#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using System;
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the fault extended data information.
    /// </summary>
    public class FaultExtendedData : ValueObjectBase<FaultExtendedData, IFaultExtendedData>, IFaultExtendedData
    {
        /// <summary>
        ///     The date/time of the first occurrence of the fault.
        /// </summary>
        public DateTime? FirstOccurrence { get; set; }

        /// <summary>
        ///     The date/time of the last occurrence of the fault.
        /// </summary>
        public DateTime? LastOccurrence { get; set; }

        /// <summary>
        ///     The engine hours of the first occurrence of the fault.
        /// </summary>
        public double? EngineHoursFirstOccurrence { get; set; }

        /// <summary>
        ///     The engine hours of the last occurrence of the fault.
        /// </summary>
        public double? EngineHoursLastOccurrence { get; set; }

        /// <summary>
        ///     Occurrence count of the fault.
        /// </summary>
        public int? OccurrenceCount { get; set; }
    }
}
