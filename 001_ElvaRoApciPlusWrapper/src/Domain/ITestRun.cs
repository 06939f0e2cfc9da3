using System;

namespace ElvaRo.ApciPlusWrapper.Domain;

/// <summary>
/// A test results act, including start of execution, polling or finalization.
/// </summary>
/// <remarks>
/// Execution type can be one of:
/// <ul>
/// <li>Immediate: provides output data at start.</li>
/// <li>Async: delayed type where results are available when the test is finished.
/// Intermediate calls handle time-out, only. A timeout event is reported in
/// the <see cref="AsyncTimeoutException">timeout exception</see></li>
/// <li>Layered: <i>not supported</i>.</li>
/// <li>Initiated: <i>not supported</i>. This type pair a stop command with a mandatory timeout value
/// in seconds. This tells how long a test camn be maximal be executed, otherwise the ECU or tool
/// will shut the test down at a timeout event.
/// A timeout event is reported in the <see cref="AsyncTimeoutException">timeout exception</see>.</li>
/// </ul>
/// </remarks>
public interface ITestRun
{
    /// <summary>
    /// Client timestamp.
    /// </summary>
    DateTime Timestamp { get; }

    /// <summary>
    /// Start result.
    /// </summary>
    AsyncStartResult AsyncStartResult { get; }
}
