namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents a 'Filter' as imported from the J1587 source file
    /// </summary>
    public class Filter : IFilter
    {
        /// <summary>
        /// A filter is identified by its ID. IsExclusive is imported from the source as is.
        /// </summary>
        public int FilterId { get; set; } 
        public bool IsExclusive { get; set; }
    }
}
