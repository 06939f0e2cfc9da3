namespace Torronix.ApciPlus.Data;

/// <summary>
/// Summary of one main software in the database: part number, caption and the sizes of its lists.
/// </summary>
public class MswInfo
{
	public MswInfo(string partNumber, string caption, int parameterCount, int failureComponentCount, int routineCount)
	{
		PartNumber = partNumber;
		Caption = caption;
		ParameterCount = parameterCount;
		FailureComponentCount = failureComponentCount;
		RoutineCount = routineCount;
	}

	public string PartNumber { get; }
	public string Caption { get; }
	public int ParameterCount { get; }
	public int FailureComponentCount { get; }
	public int RoutineCount { get; }
}
