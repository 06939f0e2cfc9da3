/*
 * Opens a stream by id; the result may be null.
 */
namespace Torronix.ApciPlus.Architecture;

public interface IDataStreamSource : IDisposable
{
	Stream? GetStream(string streamId);
}
