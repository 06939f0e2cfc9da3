#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using Infrastructure;

    /// <summary>
    ///     Object holding the Software information.
    /// </summary>
    public class Software : ValueObjectBase<Software, ISoftware>, ISoftware
    {
        /// <summary>
        /// Needed for deserialization once another constructor is declared.
        /// </summary>
        public Software()
        {
        }

        /// <summary>
        /// Part number is stored as given, with no validation.
        /// </summary>
        public Software(int partNumber) : this()
        {
            this.PartNumber = partNumber;
        }

        /// <summary>
        ///     The part number
        /// </summary>
        public int PartNumber { get; set; }
    }
}
