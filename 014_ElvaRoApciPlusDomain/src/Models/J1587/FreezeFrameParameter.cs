namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents a single entry from the IPF 'HaidApi' element
    /// </summary>
    [System.Serializable]
    public class FreezeFrameParameter : IFreezeFrameParameter
    {
        /// <summary>
        /// Result and Status default to null! and must be filled in when the object is loaded.
        /// </summary>
        public ushort Mid { get; set; }
        public string Result { get; set; } = null!;
        public string Status { get; set; } = null!;
    }
}
