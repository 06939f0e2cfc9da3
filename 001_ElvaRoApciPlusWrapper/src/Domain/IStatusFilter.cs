using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Filters Fault objects on the <see cref="Status"/> property.
    /// </summary>
    public interface IStatusFilter : IFaultFilter
    {
        /// <summary>
        /// Skip inactive healed faults.
        /// </summary>
        bool SkipInactiveHealed { get; }

        /// <summary>
        /// List of fault statuses to filter.
        /// </summary>
        IReadOnlyList<Status> Statuses { get; }


    }
}
