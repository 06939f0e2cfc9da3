/*
 * Language data source with a settable language, a default and a list of supported languages.
 */
namespace Torronix.ApciPlus.Architecture;

public interface ILanguageData : IDataSource
{
	string Language { get; set; }
	void SetDefaultLanguage();
	IEnumerable<string> GetSupportedLanguages();
}
