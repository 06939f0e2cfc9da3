/*
 * An Iso15765 unit with its physical dimension and its SI conversion settings: factor, offset,
 * delta decimals and inversion.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class Unit : IUnit
    {
        public string Id { get; set; } = null!;
        /// <summary>
        /// This property has no setter and always reports Iso15765. It also implements
        /// IUnit.UnitType.
        /// </summary>
        public UnitType UnitType => UnitType.Iso15765;
        public uint CaptionId { get; set; }
        public string Caption { get; set; } = null!;
        public string PhysicalDimensionId { get; set; } = null!;
        public double FactorSIToUnit { get; set; }
        public double OffsetSIToUnit { get; set; }
        public int DeltaNumberOfDecimals { get; set; }
        public bool InvertCalculationSIToUnit { get; set; }
    }
}
