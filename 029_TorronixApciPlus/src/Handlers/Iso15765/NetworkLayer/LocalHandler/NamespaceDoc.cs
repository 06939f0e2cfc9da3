/*
 * Holds the namespace-level documentation anchor for the local network-layer handler.
 */
namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.LocalHandler
{
	internal class NamespaceDoc
	{
	}
}
