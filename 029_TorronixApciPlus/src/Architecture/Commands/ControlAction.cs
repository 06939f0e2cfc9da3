/*
 * Lists the four actions a control command can select for a node.
 */
namespace Torronix.ApciPlus.Architecture.Commands;

public enum ControlAction
{
	ReturnControlToNode,
	ResetToDefault,
	FreezeCurrentState,
	ShortTermAdjustment
}
