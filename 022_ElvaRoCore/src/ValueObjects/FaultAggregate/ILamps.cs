/*
 * Groups the four lamp states (malfunction indicator, amber warning, red stop and protect) into
 * one object.
 */
namespace ElvaRo.Core.ValueObjects.FaultAggregate
{
    public interface ILamps
    {
        public ILamp MalfunctionIndicatorLamp { get; }
        public ILamp AmberWarningLamp { get; }
        public ILamp RedStopLamp { get; }
        public ILamp ProtectLamp { get; }
    }
}
