using System;

namespace ElvaRo.ApciPlus.Exceptions;

/// <summary>
/// The unit runs no routine for the requested test.
/// </summary>
public class RoutineNotSupportedException : Exception
{
    public RoutineNotSupportedException(string? testId)
        : base($"Routine {testId} is not supported.")
    {
        TestId = testId;
    }

    public string? TestId { get; }
}
