/*
 * Settable switch for whether captions are loaded.
 */
namespace Torronix.ApciPlus.Architecture;

public interface IWantCaptions
{
	bool LoadCaptions { get; set; }
}
