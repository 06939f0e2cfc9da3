/*
 * Wraps the 2-byte TSC1 engine control record: byte 0 is the torque value and byte 1 is an
 * Ec80TorqueMode. It is built either from those two values or from raw bytes returned by the ECU.
 */
namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    public class EngineControlTsc1Data : ByteData
    {
        const int Length = 2;

        public EngineControlTsc1Data(byte torqueValue, byte torqueMode)
            : base(Length, new byte[]{torqueValue, torqueMode})
        { }
        public EngineControlTsc1Data(byte[] data)
            : base(Length, data)
        { }

        public byte TorqueValue { get { return this[0]; } }
        /// <summary>
        /// The raw byte is cast to the enum without a range check, so an undefined value shows up
        /// as its number.
        /// </summary>
        public Ec80TorqueMode TorqueMode { get { return (Ec80TorqueMode)this[1]; } }
        
        public override string ToString()
        {
            return $"{nameof(TorqueValue)}={TorqueValue}, {nameof(TorqueMode)}={TorqueMode} ({base.ToString()})";
        }
    }
}
