using Torronix.ApciPlus.Data.Entities;
namespace Torronix.ApciPlus.Data;

/// <summary>
/// The routines of a set of main softwares that passed a test filter, with what they link to
/// (CacheContext.GetRoutineContext fills it, DataTransformation reads it).
/// </summary>
internal class RoutineContext
{
	public List<MswToRoutine> MswToRoutines { get; set; } = [];
	public List<MainSoftware> MainSoftwares { get; set; } = [];
	public List<Routine> Routines { get; set; } = [];
	public List<SubRoutine> SubRoutines { get; set; } = [];
	public List<ExecutionStatus> ExecutionStatus { get; set; } = [];
}
