/*
 * Declares an empty internal class in the RP1210 ISO 15765 network-layer handler namespace.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210
{
	internal class NamespaceDoc
	{
	}
}
