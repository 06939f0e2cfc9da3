/*
 * Node reset kinds with the explicit values 1 to 3; no member has the value zero.
 */
namespace ElvaRo.Core.ValueObjects.NodeAggregate;

public enum NodeResetType : int
{
    Hard = 0x01,
    KeyOffOn = 0x02,
    Soft = 0x03,
}
