/*
 * Holds J1587 lookup tables and folds another container into this one. Each dictionary value is
 * read and written as JSON through the converter named in its attribute. Every table goes through
 * MergeableBase.Merge, so each key's entry is taken whole from one side: new keys are added, and
 * existing keys are overwritten only when overrideCurrentData is true. A null incoming table is
 * ignored, and a null current table adopts the incoming dictionary object.
 */
#nullable enable

using System.Collections.Generic;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;
using ElvaRo.ApciPlus.Domain.Models.J1587;

namespace ElvaRo.ApciPlus.Domain.Containers
{
    /// <inheritdoc cref="IJ1587Container"/>
    public class J1587Container : MergeableBase, IJ1587Container
    {
        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(J1587DictionaryUnitConverter))]
        public IReadOnlyDictionary<byte, IReadOnlyDictionary<byte, IUnit>>? Units
        {
            get;
            set;
        }

        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(J1587EnumConverter))]
        public IReadOnlyDictionary<ushort, IEnum>? Enums
        {
            get;
            set;
        }

        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(PidStructConverter))]
        public IReadOnlyDictionary<ushort, IPidStruct>? Pids
        {
            get;
            set;
        }

        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(PpidStructConverter))]
        public IReadOnlyDictionary<ushort, IPpidStruct>? Ppids
        {
            get;
            set;
        }

        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(J1587ParameterMetadataConverter))]
        public IReadOnlyDictionary<string, IParameterMetadata>? Parameters
        {
            get;
            set;
        }

        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(J1587MainSoftwareConverter))]
        public IReadOnlyDictionary<uint, IMainSoftware>? MainSoftwares
        {
            get;
            set;
        }

        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(DataSet1Converter))]
        public IReadOnlyDictionary<uint, IDataSet1>? DataSet1s
        {
            get;
            set;
        }

        /// <inheritdoc />
        [JsonProperty(ItemConverterType = typeof(FreezeFrameParameterConverter))]
        public IReadOnlyDictionary<string, string>? FreezeFrameParameters
        {
            get;
            set;
        }

        /// <inheritdoc />
        public void Merge(IJ1587Container container, bool overrideCurrentData = true)
        {
            // A null container, or this same instance, makes the merge a no-op.
            if(container is null)
                return;

            if(container == this)
                return;

            // The tables are independent, so the order of these calls does not change the result.
            MergeUnits(container.Units, overrideCurrentData);
            MergeEnums(container.Enums, overrideCurrentData);
            MergePids(container.Pids, overrideCurrentData);
            MergePpids(container.Ppids, overrideCurrentData);
            MergeParameters(container.Parameters, overrideCurrentData);
            MergeMainSoftwares(container.MainSoftwares, overrideCurrentData);
            MergeDataSet1s(container.DataSet1s, overrideCurrentData);
            MergeFreezeFrameParameters(container.FreezeFrameParameters, overrideCurrentData);
        }

        /// <summary>
        /// Merging goes only one level deep: an outer key present on both sides keeps or replaces
        /// its whole inner dictionary. For example, current {1:{10:u}} and incoming {1:{11:v}} give
        /// {1:{11:v}} with override and {1:{10:u}} without it; the two inner maps are never
        /// combined.
        /// </summary>
        private void MergeUnits(IReadOnlyDictionary<byte, IReadOnlyDictionary<byte, IUnit>>? newUnits, bool overrideCurrentData = true)
        {
            Merge(newUnits, () => this.Units, newValues => this.Units = newValues, overrideCurrentData);
        }

        private void MergeEnums(IReadOnlyDictionary<ushort, IEnum>? newEnums, bool overrideCurrentData = true)
        {
            Merge(newEnums, () => this.Enums, newValues => this.Enums = newValues, overrideCurrentData);
        }

        private void MergePids(IReadOnlyDictionary<ushort, IPidStruct>? newPids, bool overrideCurrentData = true)
        {
            Merge(newPids, () => this.Pids, newValues => this.Pids = newValues, overrideCurrentData);
        }

        private void MergePpids(IReadOnlyDictionary<ushort, IPpidStruct>? newPpids, bool overrideCurrentData = true)
        {
            Merge(newPpids, () => this.Ppids, newValues => this.Ppids = newValues, overrideCurrentData);
        }

        /// <summary>
        /// Once both sides hold data, the result is a new Dictionary built with the default
        /// comparer, so name lookups in it are case-sensitive whatever comparer the inputs used.
        /// </summary>
        private void MergeParameters(IReadOnlyDictionary<string, IParameterMetadata>? newParameters, bool overrideCurrentData = true)
        {
            Merge(newParameters, () => this.Parameters, newValues => this.Parameters = newValues, overrideCurrentData);
        }

        /// <summary>
        /// Unlike the ISO 15765 container, a main software present on both sides is replaced or
        /// kept whole here, not combined field by field.
        /// </summary>
        private void MergeMainSoftwares(IReadOnlyDictionary<uint, IMainSoftware>? newMainSoftwares, bool overrideCurrentData = true)
        {
            Merge(newMainSoftwares, () => this.MainSoftwares, newValues => this.MainSoftwares = newValues, overrideCurrentData);
        }

        private void MergeDataSet1s(IReadOnlyDictionary<uint, IDataSet1>? newDataSet1s, bool overrideCurrentData = true)
        {
            Merge(newDataSet1s, () => this.DataSet1s, newValues => this.DataSet1s = newValues, overrideCurrentData);
        }

        private void MergeFreezeFrameParameters(IReadOnlyDictionary<string, string>? newParameters, bool overrideCurrentData = true)
        {
            // Freeze frame parameters map names to plain strings and follow the same
            // keep-or-overwrite rule per name.
            Merge(newParameters, () => this.FreezeFrameParameters, newValues => this.FreezeFrameParameters = newValues, overrideCurrentData);
        }
    }
}
