/*
 * Base data source: disposable, with a text description.
 */
namespace Torronix.ApciPlus.Architecture;

public interface IDataSource : IDisposable
{
	string GetDescription();
}
