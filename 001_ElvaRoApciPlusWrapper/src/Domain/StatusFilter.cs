using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Represents a fault status filter.
/// </summary>
/// <seealso cref="IStatusFilter" />
[ExcludeFromCodeCoverage]
public class StatusFilter : IStatusFilter
{
    /// <inheritdoc />
    public bool SkipInactiveHealed { get; set; }

    /// <inheritdoc />
    public IReadOnlyList<Status> Statuses { get; set; }
}
