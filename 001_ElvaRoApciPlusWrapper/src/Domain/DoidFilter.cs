/*
 * Filter values: one Doid string and one failure type byte.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class DoidFilter : IDoidFilter
    {
        public string Doid { get; set; }
        public byte FailureTypeByte { get; set; }
    }
}
