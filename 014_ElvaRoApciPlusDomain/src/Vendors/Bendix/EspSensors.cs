/*
 * Decodes a 6-byte ESP sensor record into three big-endian 16-bit readings, each shifted by a
 * fixed offset and divided by a fixed scale.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    public class EspSensors : ByteData
    {
        const int Length = 6;

        public EspSensors(byte[] data)
            : base(Length, data)
        { }

        public Decimal SteeringAngleSensorValueRad { get { return GetScaledValue(0, -16383, Decimal.Divide(512, 1)); } }
        public Decimal YawRateSensorValueRadPerSecond { get { return GetScaledValue(2, -4095, Decimal.Divide(2048, 1)); } }
        public Decimal LateralAccelerationSensorValueMeterPerSquareSecond { get { return GetScaledValue(4, -4095, Decimal.Divide(256, 1)); } }
        
        /// <summary>
        /// Reads bytes index and index+1 as an unsigned big-endian value, adds offset and divides.
        /// Example: steering bytes 0x42,0x00 give 16896 − 16383 = 513, and 513 / 512 = 1.001953125.
        /// </summary>
        Decimal GetScaledValue(int index, int offset, Decimal divisor)
        {
            return Decimal.Divide((this[index] << 8 | this[index + 1]) + offset, divisor);
        }

        public override string ToString()
        {
            return $"{nameof(SteeringAngleSensorValueRad)}={SteeringAngleSensorValueRad}, {nameof(YawRateSensorValueRadPerSecond)}={YawRateSensorValueRadPerSecond}, " +
                $"{nameof(LateralAccelerationSensorValueMeterPerSquareSecond)}={LateralAccelerationSensorValueMeterPerSquareSecond}, ({base.ToString()})";
        }
    }
}
