/*
 * Holds a Doip entity's Vin, 16-bit logical address and IP text.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class DoipEntity : IDoipEntity
    {
        public string Vin { get; set; }
        public ushort LogicalAddress { get; set; }
        public string Ip { get; set; }
    }
}
