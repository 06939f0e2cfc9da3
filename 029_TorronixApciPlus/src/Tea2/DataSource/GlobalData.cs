/*
 * Adapts an IParameterDataSource to IGlobalData by forwarding unit and enum lookups to it.
 * Captions for enum values are fetched only when wantCaptions is set, and the one-argument
 * constructor turns it on. The signal source is passed through from the data source when the data
 * source provides one.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.ValueRecord;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public class GlobalData : IGlobalData, ISignalSourceProvider
    {
        readonly IParameterDataSource dataSource;
        private readonly bool wantCaptions;

        public GlobalData(IParameterDataSource dataSource) : this(dataSource, true)
        {
        }

        public GlobalData(IParameterDataSource dataSource, bool wantCaptions)
        {
            this.dataSource = dataSource;
            this.wantCaptions = wantCaptions;
        }

        #region IGlobalData Members

        public Unit GetUnit(byte unitCode, byte quantityCode)
        {
            return dataSource.GetUnit(unitCode, quantityCode);
        }

        public string GetEnumCaption(int enumCode)
        {
            // Asks for the captions of a single code, then indexes the result by that same code.
            return dataSource.GetEnumCaptions(new[] { enumCode })[enumCode];
        }

        public List<EnumValue> GetEnumValues(int enumCode)
        {
            var pairs = dataSource.GetEnumValues(enumCode);

            // With captions off, every value gets an empty caption and no per-value query is made.
            // With captions on, GetEnumValueCaption is called once per pair.
            return wantCaptions 
                ? pairs.Select(pair => new EnumValue { caption = dataSource.GetEnumValueCaption(pair.Key, enumCode), enumValueCode = pair.Key, value = pair.Value}).ToList()
                : pairs.Select(pair => new EnumValue { caption = "", enumValueCode = pair.Key, value = pair.Value }).ToList();


        }

        #endregion

        /// <summary>
        /// Yields null when the data source does not implement ISignalSourceProvider.
        /// </summary>
        public ISignalSource? SignalSource => (dataSource as ISignalSourceProvider)?.SignalSource;
    }
}
