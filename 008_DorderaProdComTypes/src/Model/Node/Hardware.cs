#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using Infrastructure;

    /// <summary>
    ///     Object holding the Hardware information.
    /// </summary>
    public class Hardware : ValueObjectBase<Hardware, IHardware>, IHardware
    {
        /// <summary>
        /// Parameterless constructor for deserialization and object initializers.
        /// </summary>
        public Hardware()
        {
        }

        /// <summary>
        /// Serial number may be null; part number has no range check.
        /// </summary>
        public Hardware(int partNumber, string? serialNumber) : this()
        {
            this.PartNumber = partNumber;
            this.SerialNumber = serialNumber;
        }

        /// <summary>
        ///     The ECU Part number
        /// </summary>
        public int PartNumber { get; set; }

        /// <summary>
        ///     The ECU Serial number
        /// </summary>
        public string? SerialNumber { get; set; }
    }
}
