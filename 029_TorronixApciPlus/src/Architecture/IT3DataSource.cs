/*
 * Turns English descriptive text into its T3 translation.
 */
namespace Torronix.ApciPlus.Architecture;

public interface IT3DataSource : IDataSource
{
	string GetT3DescriptiveTextTranslation(string englishText);
}
