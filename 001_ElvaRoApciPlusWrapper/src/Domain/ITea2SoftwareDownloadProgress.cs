namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// Software download progress.
/// </summary>
public interface ITea2SoftwareDownloadProgress
{
    /// <summary>
    /// Progress in percent.
    /// </summary>
    int ProgressPercentage { get; }

    /// <summary>
    /// Progress in parts per ten thousand.
    /// </summary>
    int ProgressPartsPerTenThousand { get; }
    
    /// <summary>
    /// Step count.
    /// </summary>
    uint StepCount { get; }

    /// <summary>
    /// Number of steps.
    /// </summary>
    uint NoOfSteps { get; }

    /// <summary>
    /// Step type.
    /// </summary>
    Tea2StepType StepType { get; }

    /// <summary>
    /// Step type count.
    /// </summary>
    byte StepTypeCount { get; }
    
    /// <summary>
    /// Number of step types.
    /// </summary>
    byte NoOfStepType { get; }

    /// <summary>
    /// Step type ID.
    /// </summary>
    byte StepTypeId { get; }
    
    /// <summary>
    /// Retry count.
    /// </summary>
    byte Retry { get; }

    /// <summary>
    /// Baud rate to be used.
    /// </summary>
    uint Baudrate { get; }
}
