/*
 * Gathers what an architecture scan found: lists for ISO 15765, J1587 and J1939, at most one ISO
 * 13400 and one SOVD result, and a found-any flag.
 */
using Torronix.ApciPlus.Tools;

namespace Torronix.ApciPlus.Architecture.Commands;

public interface IArchitectureResults
{
	List<Iso15765Result> Iso15765Results { get; }
	List<J1587Result> J1587Results { get; }
	List<J1939Result> J1939Results { get; }
	Iso13400Result? Iso13400Result { get; }
	SovdResult? SovdResult { get; }
	bool FoundAnyArchitecture { get; }
}

/// <summary>
/// A read-only, indexed view over CAN id results, with a count.
/// </summary>
public interface ICanIdResults : IEnumerable<CanIdResult>
{
	CanIdResult this[int index] { get; }
	int Count { get; }
}
