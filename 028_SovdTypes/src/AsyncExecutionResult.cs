using Newtonsoft.Json;

namespace Sovd.Types;

/// <summary>
/// The parameters of an asynchronous operation's execution status; FinishResult is there once the
/// operation has finished.
/// </summary>
public class AsyncExecutionResult
{
    [JsonProperty("finish_result")]
    public AsyncExecutionFinishResult? FinishResult { get; set; }
}

/// <summary>
/// The outcome of a finished asynchronous operation: its data and its execution status code.
/// </summary>
public class AsyncExecutionFinishResult
{
    [JsonProperty("data")]
    public SovdData? Data { get; set; }

    [JsonProperty("execution_status")]
    public int? Execution_status { get; set; }
}
