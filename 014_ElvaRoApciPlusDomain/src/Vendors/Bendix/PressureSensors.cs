/*
 * Wraps an 18-byte pressure record, of which only the two-byte values at offsets 12 and 14 are
 * decoded.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    public class PressureSensors : ByteData
    {
        const int Length = 18;

        public PressureSensors(byte[] data)
            : base(Length, data)
        { }

        public Decimal PressureSensor1 { get { return GetPressureSensorValue(12); } }
        public Decimal PressureSensor2 { get { return GetPressureSensorValue(14); } }

        Decimal GetPressureSensorValue(int index)
        {
            // Scales the raw two-byte value by 1/1024. Example: a raw value of 2048 gives 2.
            return Get2Bytes(index) / 1024M;
        }

        public override string ToString()
        {
            return $"{nameof(PressureSensor1)}={PressureSensor1}, {nameof(PressureSensor2)}={PressureSensor2}, ({base.ToString()})";
        }
    }
}
