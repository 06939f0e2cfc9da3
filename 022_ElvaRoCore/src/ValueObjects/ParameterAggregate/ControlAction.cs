/*
 * Ways to control a node parameter, from handing control back to a short-term adjustment.
 */
namespace ElvaRo.Core.ValueObjects.ParameterAggregate;

public enum ControlAction
{
    ReturnControlToNode,
    ResetToDefault,
    FreezeCurrentState,
    ShortTermAdjustment
}
