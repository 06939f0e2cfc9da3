/*
 * Stores a formula's global id, expression text and category as plain strings.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class Formula : IFormula
    {
        public string GlobalId { get; set; } = null!;
        public string Expression { get; set; } = null!;
        public string Category { get; set; } = null!;
    }
}
