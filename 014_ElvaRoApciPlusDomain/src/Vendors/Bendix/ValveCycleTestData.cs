/*
 * Wraps the two bytes of a valve cycle test: byte 0 is the test cycle and byte 1 is a wheel
 * selection bitmask.
 */
namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    public class ValveCycleTestData : ByteData
    {
        private const int Length = 2;

        /// <summary>
        /// Constructs a wheel based cycle time data
        /// </summary>
        public ValveCycleTestData(byte testCycle, byte wheelSelection) : base(Length, new[] { testCycle, wheelSelection })
        {
        }

        public ValveCycleTestData(byte[] data) : base(Length, data)
        {
        }

        /// <summary>
        /// Bits 0 to 5 select the left and right wheels of axles 1 to 3; for example,
        /// WheelSelection 0x05 sets Axle1L and Axle2L. Bits 6 and 7 are not read.
        /// </summary>
        public bool Axle1L => (WheelSelection & 0x01) > 0;
        public bool Axle1R => (WheelSelection & 0x02) > 0;
        public bool Axle2L => (WheelSelection & 0x04) > 0;
        public bool Axle2R => (WheelSelection & 0x08) > 0;
        public bool Axle3L => (WheelSelection & 0x10) > 0;
        public bool Axle3R => (WheelSelection & 0x20) > 0;
        public byte TestCycle => this[0];
        public byte WheelSelection => this[1];

        public override string ToString() => $"TestCycle={TestCycle}, WheelSelection={WheelSelection} ({base.ToString()})";
    }
}
