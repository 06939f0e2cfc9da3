namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents a 'parameter and associated components'-structure as imported from the J1587 source (e.g. IPF)
    /// </summary>
    /// <remarks>
    /// A 'parameter and associated components'-structure in J1587 is a group of parameters of different formats 
    /// that occupy the exact same R/S-location such as a string, hex value and scalar
    /// </remarks>
    public class MidParameterBinding : IMidParameterBinding
    {
        /// <summary>
        /// Gets or sets the single key of the structure or the key that references a string
        /// </summary>
        public byte MidNumber { get; set; }

        /// <summary>
        /// Gets or sets a parameter+format combination, being the 'masterkey' for this structure for getting data out of the structure.
        /// This enum code identifies the word/byte-order being used
        /// </summary>
        public string ParameterCode { get; set; } = null!;

        /// <summary>
        /// Gets or sets an 'absolute R/S byte address'
        /// </summary>
        public int Address { get; set; }

        /// <summary>
        /// Gets or sets an 'MID area number'(but perhaps it is really never used as the range is very limited)
        /// </summary>
        public byte AreaNumber { get; set; }

        /// <summary>
        /// Gets or sets a display condition, if any, or null if non-conditionally displayed
        /// </summary>
        public string? DisplayCondition { get; set; }
    }
}
