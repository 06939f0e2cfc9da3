namespace Torronix.ApciPlus.Data;

/// <summary>
/// A failure component of a main software for one node family.
/// </summary>
public class QueryResultComponentData
{
	public ushort FailureComponentIdentifier { get; set; }
	public FailureComponent? FailureComponent { get; set; }
}
