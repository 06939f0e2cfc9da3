using Newtonsoft.Json;

namespace Sovd.Types;

/// <summary>
/// An error that a SOVD server reports for one data item, named by its JSON path.
/// </summary>
public class DataError
{
    [JsonProperty("path")]
    public string Path { get; set; } = default!;

    [JsonProperty("error")]
    public GenericError? Error { get; set; }
}

/// <summary>
/// A SOVD error: its code and message.
/// </summary>
public class GenericError
{
    [JsonProperty("error_code")]
    [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public ErrorCode Error_code { get; set; }

    [JsonProperty("message")]
    public string Message { get; set; } = default!;
}

/// <summary>
/// The same data error under the second name the server's schema gives it.
/// </summary>
public class DataError2 : DataError
{
}

/// <summary>
/// The same error under the second name the server's schema gives it.
/// </summary>
public class GenericError2 : GenericError
{
}
