/*
 * Names one diagnostic object group by its Id and Type strings.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class DiagnosticObjectGroup : IDiagnosticObjectGroup
    {
        public string Id { get; set; } = null!;
        public string Type { get; set; } = null!;
    }
}
