namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class Tea2SoftwareDownloadProgress : ITea2SoftwareDownloadProgress
    {
        public int ProgressPercentage { get; set; }
        /// <summary>
        /// Parts per ten thousand give finer resolution: 4250 means 42.50 %, where
        /// ProgressPercentage would read 42.
        /// </summary>
        public int ProgressPartsPerTenThousand { get; set; }
        public uint StepCount { get; set; }
        public uint NoOfSteps { get; set; }
        public Tea2StepType StepType { get; set; }
        public byte StepTypeCount { get; set; }
        public byte NoOfStepType { get; set; }
        public byte StepTypeId { get; set; }
        public byte Retry { get; set; }
        public uint Baudrate { get; set; }
    }
}
