namespace ElvaRo.Infrastructure.Domain.Offiser;

public class Resource
{
    /// <summary>
    /// The url where the file can be downloaded.
    /// </summary>
    public string Url { get; set; }

    /// <summary>
    /// The original name of the source file.
    /// </summary>
    public string FileName { get; set; }

    /// <summary>
    /// The name that should be used to store the file locally.
    /// </summary>
    public string DestinationName { get; set; }
}
