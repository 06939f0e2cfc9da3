namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    using System;

    /// <summary>
    /// Represents the deserialized ABS wheel speeds received in response to a start routine message
    /// </summary>
    public class WheelSpeeds : ByteData
    {
        /// <summary>
        /// Six wheels at two bytes each give twelve bytes, in the order steer, drive, additional,
        /// and left before right.
        /// </summary>
        private const int Length = 12;
        /// <summary>
        /// Dividing by 128 scales the raw value to km/h. For example bytes 0x19 0x00 give 6400 /
        /// 128 = 50 km/h, and the maximum 0xFFFF gives about 511.99 km/h.
        /// </summary>
        private const decimal InverseResolution = 128;

        public WheelSpeeds(byte[] data) : base(Length, data)
        {
        }

        public decimal SteerAxleLeftKmPerHour => GetKmPerHour(0);
        public decimal SteerAxleRightKmPerHour => GetKmPerHour(2);
        public decimal DriveAxleLeftKmPerHour => GetKmPerHour(4);
        public decimal DriveAxleRightKmPerHour => GetKmPerHour(6);
        public decimal AdditionalAxleLeftKmPerHour => GetKmPerHour(8);
        public decimal AdditionalAxleRightKmPerHour => GetKmPerHour(10);

        /// <summary>
        /// byte index and byte index + 1 forms an unsigned fixed-point number with a resolution of 1/128 km/hr
        /// </summary>
        /// <param name="index">Index of high byte</param>
        /// <returns>Speed in km/hr</returns>
        private decimal GetKmPerHour(int index) => ((this[index] << 8) | this[index + 1]) / InverseResolution;

        public override string ToString() =>
            $"Steer:left={SteerAxleLeftKmPerHour}, right={SteerAxleRightKmPerHour}, Drive:left={DriveAxleLeftKmPerHour}, right={DriveAxleRightKmPerHour}, " +
            $"Alternative:left={AdditionalAxleLeftKmPerHour}, right={AdditionalAxleRightKmPerHour} ({base.ToString()})";
    }
}
