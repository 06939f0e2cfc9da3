/*
 * Disposable lookup service for the parameter codes, captions, enum values, units, groups and
 * display conditions of a unit identified by MID and software part numbers. Most lookups come in a
 * single-item form and a batch form. The code and properties queries each have one form that takes
 * explicit criteria and one that takes a filter.
 */
using System;
using System.Collections.Generic;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface IParameterDataSource :IDataSource, IDisposable
    {
        /// <summary>
        /// This overload takes explicit MID, software part, level and group; the next overload
        /// takes a filter expression instead.
        /// </summary>
        List<String> GetParameterCodes(byte mid, string msw, byte level, int groupCode);

        List<String> GetParameterCodes(FilterExpression<IParameterFilter> filter);

        List<Tea2ParameterPresentation> GetCaptionsAndDescriptions(List<string> parameterCodes);

        Dictionary<int, string> GetEnumCaptions(params int[] enums);

        Dictionary<int, string> GetEnumValueCaptions(List<byte> enumValueCodess, int enumCode);

        /// <summary>
        /// Single-value form of GetEnumValueCaptions.
        /// </summary>
        string GetEnumValueCaption(byte enumValueCode, int enumCode);

        Dictionary<byte, double> GetEnumValues(int enumCode);

        ParameterStruct GetParameterProperties(string parameterCode, byte mid, string partNumber, string ds1PartNumber);

        /// <summary>
        /// Full search with inclusive and exclusive filter id sets, plus a product id; 0 in any of
        /// these means no filter on it.
        /// </summary>
        ParameterPropertiesData GetParameterPropertiesData(
            SearchProperties searchProperties, 
            byte mid, 
            string mswPartNumber, 
            string ds1PartNumber, 
            byte level = 0, 
            int group = 0, 
            int inclusiveFilterIds = 0, 
            int exclusiveFilterIds = 0,
            int productId = 0);

        /// <summary>
        /// The defaults of the overload above are bound at each call site from the interface type
        /// used, so changing them means rebuilding the callers.
        /// </summary>
        ParameterPropertiesData GetParameterPropertiesData(SearchProperties properties, IParameterFilter filter);

        Dictionary<int, string> GetParameterGroups(MidMswDst1Tuple midMswDst1Tuple);

        Architecture.ValueRecord.Unit GetUnit(byte unitIdentifier, byte quantityId);

        string GetDisplayCondition(byte mid, string msw, string parameterCode);

        Dictionary<string, string> GetDisplayConditions(byte mid, string msw, List<string> parameterCodes);

        Dictionary<string, string> GetDisplayConditions(List<MidMswDst1Tuple> midMswTuples, List<string> parameterCodes);

        /// <summary>
        /// Both bounds come back through out parameters rather than a return value.
        /// </summary>
        void GetMinAndMaxParameterCodesForParameterCode(string paramCode, byte mid, string partNumber, out string minParam, out string maxParam);
    }
}
