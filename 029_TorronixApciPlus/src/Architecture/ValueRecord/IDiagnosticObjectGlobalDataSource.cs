/*
 * Lookup contract keyed by global id strings. It returns caption ids, default captions and
 * conversion data for units, physical dimensions, enums, formulas and diagnostic object groups.
 * Caption ids from the per-object getters can be turned into text with GetCaption.
 */
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// <see cref="IDiagnosticObjectGlobalDataSource"/> is used to provide global (general) information of
    /// diagnostic object and receive captions.
    /// </summary>
    public interface IDiagnosticObjectGlobalDataSource
    {
        // UnitGlobal DiagObj
        uint GetUnitCaptionId(string unitGlobalId);
        string GetUnitDefaultCaption(string unitGlobalId);
        string GetUnitPhysicalDimension(string unitGlobalId);
        /// <summary>
        /// Factor and offset together describe the conversion from SI into this unit.
        /// </summary>
        double GetUnitFactorSiToUnit(string unitGlobalId);
        double GetUnitOffsetSiToUnit(string unitGlobalId);
        /// <summary>
        /// Change to the number of decimals shown for this unit.
        /// </summary>
        int GetUnitDeltaNumberOfDecimals(string unitGlobalId);
        /// <summary>
        /// Says whether the SI-to-unit calculation is applied inverted.
        /// </summary>
        bool GetUnitInvertCalculationSIToUnit(string unitGlobalId);

        // Physical dimension
        uint GetPhysicalDimensionCaptionId(string pdGlobalId);
        string GetPhysicalDimensionDefaultCaption(string pdGlobalId);

        // Enum 
        byte GetEnumDataSize(string enumGlobalId);
        /// <summary>
        /// Count of enum values, next to GetEnumValues, which returns the values themselves.
        /// </summary>
        int GetEnumValuesCount(string enumGlobalId);
        IEnumerable<IEnumValueData> GetEnumValues(string enumGlobalId);
        IEnumName GetEnumName(string enumGlobalId);

        // Formula
        string GetFormulaCategory(string formulaGlobalId);
        /// <summary>
        /// Formula expression text, read together with its category.
        /// </summary>
        string GetFormulaExpression(string formulaGlobalId);

        // Captions
        string GetCaption(uint captionId);

        // Diagnostic Object Group
        uint GetDiagnosticObjectGroupCaptionId(string diagObjectGroupGlobalId);
        string GetDiagnosticObjectGroupDefaultCaption(string diagObjectGroupGlobalId);
        /// <summary>
        /// Group type as a plain string.
        /// </summary>
        string GetDiagnosticObjectGroupType(string diagObjectGroupGlobalId);
    }
}
