using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Architecture.Entities;

/// <summary>
/// Result class primarily used for async start functions.
/// </summary>
public class AsyncStartResult : ITestStatusAndOutput
{
    /// <summary>
    /// Constructs a new instance of <see cref="AsyncStartResult"/>.
    /// </summary>
    internal AsyncStartResult(TestExecutionStatus status) : this(status, null)
    { }

    /// <summary>
    /// Constructs a new instance of <see cref="AsyncStartResult"/>.
    /// </summary>
    internal AsyncStartResult(TestExecutionStatus status, IValueRecord? output)
    {
        Status = status;
        Output = output;
    }

    /// <summary>
    /// Gets the status of the test execution.
    /// </summary>
    public TestExecutionStatus Status { get; internal set; }

    /// <summary>
    /// Gets the output returned by the test execution.
    /// </summary>
    public IValueRecord? Output { get; internal set; }

    #region Equals, getHashCode
    /// <inheritdoc/>
    public bool Equals(AsyncStartResult? other)
    {
        if (other is null)
            return false;

        // Status and Output both count; two null outputs are equal.
        return Status == other.Status && EqualsWithNull(Output, other.Output);
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj) => Equals(obj as AsyncStartResult);

    /// <summary>
    /// Output decides how it is compared, and a null on only one side never matches.
    /// </summary>
    private static bool EqualsWithNull(object? object1, object? object2)
    {
        if (object1 is null)
            return object2 is null;
        else
            return object1.Equals(object2);
    }

    /// <inheritdoc/>
    public override int GetHashCode() => Status.GetHashCode() ^ (Output is null ? 0 : Output.GetHashCode());
    #endregion

    /// <inheritdoc/>
    public override string ToString()
    {
        // A null Output is shown as "null".
        return string.Format("Status: {0}, Output: {1}", Status, Output is null ? "null" : Output.ToString());
    }
}
