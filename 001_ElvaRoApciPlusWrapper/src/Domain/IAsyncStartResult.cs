using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain;

public interface IAsyncStartResult
{
    TestExecutionStatus Status { get; }

    /// <summary>
    /// Output uses the value record model, the same as test data definitions.
    /// </summary>
    IValueRecord Output { get; }
}
