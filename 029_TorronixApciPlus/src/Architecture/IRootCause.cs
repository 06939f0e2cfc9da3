/*
 * A root cause is described by component, mission, location and text.
 */
namespace Torronix.ApciPlus.Architecture;

public interface IRootCause
{
	string Component { get; }
	string Mission { get; }
	string Location { get; }
	string Text { get; }
}
