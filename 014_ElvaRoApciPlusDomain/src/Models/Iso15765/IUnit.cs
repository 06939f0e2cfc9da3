/*
 * Describes an Iso15765 unit: its id, caption, physical dimension, and the factor, offset,
 * decimals and inversion settings used to convert from SI.
 */
namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    public interface IUnit
    {
        string Id { get; }
        uint CaptionId { get; }
        string Caption { get; }
        string PhysicalDimensionId { get; }
        double FactorSIToUnit { get; }
        double OffsetSIToUnit { get; }
        int DeltaNumberOfDecimals { get; }
        bool InvertCalculationSIToUnit { get; }

        /// <summary>
        /// This default interface member reports Iso15765 for implementers that don't declare their
        /// own UnitType.
        /// </summary>
        public UnitType UnitType => UnitType.Iso15765;
    }
}
