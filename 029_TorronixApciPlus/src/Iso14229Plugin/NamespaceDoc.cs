/*
 * An empty internal class in this namespace, with no members.
 */
namespace Torronix.ApciPlus.Iso14229Plugin
{
	internal class NamespaceDoc
	{

	}
}
