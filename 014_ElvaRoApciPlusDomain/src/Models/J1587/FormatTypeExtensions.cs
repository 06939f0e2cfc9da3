/*
 * Classifies FormatType values: IsScalar returns true only for LandN, Hex, Binary and ASCII, found
 * by a linear search of a fixed four-entry list.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    public static class FormatTypeExtensions
    {
        private static readonly IReadOnlyList<FormatType> ScalarFormatTypes =
        [
            FormatType.LandN,
            FormatType.Hex,
            FormatType.Binary,
            FormatType.ASCII
        ];

        public static bool IsScalar(this FormatType self) => ScalarFormatTypes.Contains(self);
    }
}
