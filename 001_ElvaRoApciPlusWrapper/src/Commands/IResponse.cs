using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands;

/// <summary>
/// Every command response carries these two members alongside its own results.
/// </summary>
public interface IResponse
{
    /// <summary>
    /// Gets a value indicating whether the task was cancelled.
    /// A value of <see langword="null"/> means that the task did not complete.
    /// </summary>
    bool? Cancelled { get; }
    ApciPlusWrapperException Error { get; }
}
