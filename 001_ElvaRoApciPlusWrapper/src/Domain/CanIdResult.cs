/*
 * Holds a numeric CAN id and its hex text. Both are stored as given, so nothing here keeps AsHex
 * in step with CanId.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class CanIdResult : ICanIdResult
    {
        public CanIdResult()
        { }

        public CanIdResult(uint canId, string asHex) : this()
        {
            CanId = canId;
            AsHex = asHex;
        }

        public uint CanId { get; set;  }
        public string AsHex { get; set; }
    }
}
