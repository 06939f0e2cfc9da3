using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// One server update of the Tea2 reference data; Tea2DatabaseMetadata.Merge folds it in.
    /// </summary>
    [Serializable]
    public class Tea2DatabaseMetadata_Server
    {
        /// <summary>
        /// All twenty-one lists start empty. An update that carries only some tables still leaves
        /// the rest enumerable without null checks.
        /// </summary>
        public Tea2DatabaseMetadata_Server()
        {
            MIDCaptions = new List<Apci_MIDCaption>();
            Partnumbers = new List<Apci_PartNumber>();
            Mids = new List<Apci_Mid>();
            Languages = new List<Apci_Language>();
            CoupledSubDatasets = new List<Apci_CoupledSubDataset>();
            ParameterCodes = new List<Apci_ParameterCode>();
            FilterGroups = new List<Apci_FilterGroup>();
            ParameterGroups = new List<Apci_ParameterGroup>();
            ProductGroupMidParameters = new List<Apci_ProductGroupMidParameter>();
            ProductGroupMids = new List<Apci_ProductGroupMid>();
            UnitTos = new List<Apci_UnitTo>();
            MeasurementLocales = new List<Apci_MeasurementLocale>();
            MeasurementLocaleUnits = new List<Apci_MeasurementLocaleUnit>();
            Units = new List<Apci_Unit>();
            Quantitys = new List<Apci_Quantity>();
            EnumValues = new List<Apci_EnumValue>();
            PIDs = new List<Apci_PID>();
            PPIDs = new List<Apci_PPID>();
            RamPasswords = new List<Apci_RamPassword>();
            FlashPasswords = new List<Apci_FlashPassword>();
            EEPROMPasswords = new List<Apci_EEPROMPassword>();
        }

        public List<Apci_MIDCaption> MIDCaptions { get; set; }
        /// <summary>
        /// Partnumbers and Quantitys keep this spelling because serializers match properties by
        /// name. Renaming one would change its serialized key.
        /// </summary>
        public List<Apci_PartNumber> Partnumbers { get; set; }
        public List<Apci_Mid> Mids { get; set; }
        public List<Apci_Language> Languages { get; set; }
        public List<Apci_CoupledSubDataset> CoupledSubDatasets { get; set; }
        public List<Apci_ParameterCode> ParameterCodes { get; set; }
        public List<Apci_FilterGroup> FilterGroups { get; set; }
        public List<Apci_ParameterGroup> ParameterGroups { get; set; }
        /// <summary>
        /// Each row here adds a ParameterCode to a ProductId and MidNumber pair like those in
        /// ProductGroupMids.
        /// </summary>
        public List<Apci_ProductGroupMidParameter> ProductGroupMidParameters { get; set; }
        public List<Apci_ProductGroupMid> ProductGroupMids { get; set; }
        public List<Apci_UnitTo> UnitTos { get; set; }
        public List<Apci_MeasurementLocale> MeasurementLocales { get; set; }
        public List<Apci_MeasurementLocaleUnit> MeasurementLocaleUnits { get; set; }
        public List<Apci_Unit> Units { get; set; }
        public List<Apci_Quantity> Quantitys { get; set; }
        public List<Apci_EnumValue> EnumValues { get; set; }
        public List<Apci_PID> PIDs { get; set; }
        public List<Apci_PPID> PPIDs { get; set; }
        public List<Apci_RamPassword> RamPasswords { get; set; }
        public List<Apci_FlashPassword> FlashPasswords { get; set; }
        public List<Apci_EEPROMPassword> EEPROMPasswords { get; set; }
    }
}
