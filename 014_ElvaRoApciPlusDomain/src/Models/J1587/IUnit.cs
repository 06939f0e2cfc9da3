namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents metadata about a J1587 unit such as kilograms or kilometers
    /// </summary>
    public interface IUnit
    {
#pragma warning disable S2437
        /// <summary>
        /// A default interface member, so implementers report J1587 unless they override it.
        /// </summary>
        UnitType UnitType => UnitType.J1587;
#pragma warning restore S2437

        /// <summary>
        /// Gets an ID identifying the unit such as 'Unit_Amperes'
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the quantity enum code for looking up the quantity this unit represents
        /// </summary>
        byte QuantityCode { get; }

        /// <summary>
        /// Gets the unit enum code for looking up this unit
        /// </summary>
        byte UnitCode { get; }

        /// <summary>
        /// Gets a value identifying the unit group of this unit
        /// </summary>
        byte UnitGroup { get; }

        /// <summary>
        /// Gets a flag indicating whether this unit is the default unit for its quantity
        /// </summary>
        byte DefaultUnit { get; }

        /// <summary>
        /// Gets a flag indicating whether this unit should always be displayed or only in 'SAE mode'
        /// </summary>
        byte Visible { get; }

        /// <summary>
        /// Gets the translation ID for the unit caption (most frequently an abbreviation of the unit)
        /// </summary>
        string Caption { get; }
    }
}
