using System.Collections.Generic;
using System.Linq;

namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// Helpers for classifying progress states.
/// </summary>
internal static class ProgressStatusExtensions
{
    /// <summary>
    /// Terminal states: Completed, Errored and Cancelled count as finished, and every other state is
    /// still running.
    /// </summary>
    private static readonly IReadOnlyList<ProgressStatus> FinishedList = new List<ProgressStatus>() {ProgressStatus.Completed, ProgressStatus.Errored, ProgressStatus.Cancelled };

    internal static bool IsFinished(this ProgressStatus self) => FinishedList.Contains(self);
}
