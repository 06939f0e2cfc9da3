namespace Torronix.ApciPlus.Tea2.Tasks
{
	/// <summary>
	/// placeholder for the namespace documentation
	/// </summary>
	/// <remarks>
	/// see comment in Tea2.NodeInterface.NamespaceDoc.
	/// </remarks>
	class NamespaceDoc
	{
	}
}
