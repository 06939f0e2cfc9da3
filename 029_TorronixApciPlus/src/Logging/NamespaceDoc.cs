/*
 * An empty internal class in this namespace, with no members.
 */
using Microsoft.Extensions.Logging;

namespace Torronix.ApciPlus.Logging
{
	internal class NamespaceDoc
	{

	}
}
