namespace Torronix.ApciPlus.Utilities;

internal interface ISHeaderRecord : IHexRecord
{
    /// <summary>
    /// Text of the S0 header record.
    /// </summary>
    string Header { get; } // Content of S0-record
}
