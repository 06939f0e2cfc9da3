/*
 * A J1587 unit identified by byte quantity and unit codes, with a group, default flag, visibility
 * and caption.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    [Serializable]
    public class Unit : IUnit
    {
        public string Id { get; set; } = null!;
        /// <summary>
        /// This property has no setter and always reports J1587.
        /// </summary>
        public UnitType UnitType => UnitType.J1587;
        public byte QuantityCode { get; set; }
        public byte UnitCode { get; set; }
        public byte UnitGroup { get; set; }
        public byte DefaultUnit { get; set; }
        public byte Visible { get; set; }
        public string Caption { get; set; } = null!;
    }
}
