namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class TestBinding : ITestBinding
    {
        public string Msw { get; set; }
        public string TestCode { get; set; }
        public ushort Rid { get; set; }
        /// <summary>
        /// IsBigEndian gives the byte order for this binding's data; Rid fits 16 bits.
        /// </summary>
        public bool IsBigEndian { get; set; }
        public byte AccessLevel { get; set; }
        public ulong EstimatedTime { get; set; }
    }
}
