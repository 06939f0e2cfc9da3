/*
 * J1587 fault key made of the fault type (PID, SID, PPID or PSID), its number and the FMI.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate.J1587
{
    public interface IJ1587FaultIdentifier : IFaultIdentifier, IEquatable<IJ1587FaultIdentifier>
    {
        public J1587FaultType Type { get; }

        public ushort Identifier { get; }

        public byte Fmi { get; }
    }
}
