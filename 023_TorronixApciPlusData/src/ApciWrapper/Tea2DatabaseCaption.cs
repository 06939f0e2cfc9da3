using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// The Tea2 caption texts of one language file (tea2captions json).
    /// </summary>
    [Serializable]
    public class Tea2DatabaseCaption
    {
        /// <summary>
        /// Every list starts empty, so a section the json leaves out still reads as an empty list
        /// rather than null.
        /// </summary>
        public Tea2DatabaseCaption()
        {
            PartNumberCaptions = new List<Apci_PartNumberCaption>();
            ParameterCodeCaptions = new List<Apci_ParameterCodeCaption>();
            ParameterCodeDescriptions = new List<Apci_ParameterCodeDescription>();
            GroupCaptions = new List<Apci_GroupCaption>();
            UnitCaptions = new List<Apci_UnitCaption>();
            QuantityCaptions = new List<Apci_QuantityCaption>();
            EnumCaptions = new List<Apci_EnumCaption>();
            EnumValueCaptions = new List<Apci_EnumValueCaption>();
            PidCaptions = new List<Apci_PidCaption>();
            PidSubCaptions = new List<Apci_PidSubCaption>();
            PpidCaptions = new List<Apci_PpidCaption>();
            PpidSubCaptions = new List<Apci_PpidSubCaption>();
            CommonSidCaptions = new List<Apci_CommonSidCaption>();
            SpecificSidCaptions = new List<Apci_SpecificSidCaption>();
            CommonPSidCaptions = new List<Apci_CommonPSidCaption>();
            SpecificPSidCaptions = new List<Apci_SpecificPSidCaption>();
            FmiCaptions = new List<Apci_FmiCaption>();
            PSidFmiCaptions = new List<Apci_PSidFmiCaption>();
        }

        /// <summary>
        /// Each list holds one kind of caption row. Tea2DatabaseCaption_Server has the same
        /// eighteen lists, with the same names and element types.
        /// </summary>
        public List<Apci_PartNumberCaption> PartNumberCaptions { get; set; }
        public List<Apci_ParameterCodeCaption> ParameterCodeCaptions { get; set; }
        public List<Apci_ParameterCodeDescription> ParameterCodeDescriptions { get; set; }
        public List<Apci_GroupCaption> GroupCaptions { get; set; }
        public List<Apci_UnitCaption> UnitCaptions { get; set; }
        public List<Apci_QuantityCaption> QuantityCaptions { get; set; }
        public List<Apci_EnumCaption> EnumCaptions { get; set; }
        public List<Apci_EnumValueCaption> EnumValueCaptions { get; set; }
        public List<Apci_PidCaption> PidCaptions { get; set; }
        public List<Apci_PidSubCaption> PidSubCaptions { get; set; }
        public List<Apci_PpidCaption> PpidCaptions { get; set; }
        public List<Apci_PpidSubCaption> PpidSubCaptions { get; set; }
        public List<Apci_CommonSidCaption> CommonSidCaptions { get; set; }
        public List<Apci_SpecificSidCaption> SpecificSidCaptions { get; set; }
        public List<Apci_CommonPSidCaption> CommonPSidCaptions { get; set; }
        public List<Apci_SpecificPSidCaption> SpecificPSidCaptions { get; set; }
        public List<Apci_FmiCaption> FmiCaptions { get; set; }
        public List<Apci_PSidFmiCaption> PSidFmiCaptions { get; set; }

        /// <summary>
        /// These dictionaries are lookup indexes beside the lists, not filled by this class. They
        /// stay empty until a caller copies list entries in. Part number captions are keyed by an
        /// int, parameter code texts by string.
        /// </summary>
        public Dictionary<int, Apci_PartNumberCaption> PartNumberCaptionsDict { get; set; } = new Dictionary<int, Apci_PartNumberCaption>();
        public Dictionary<string, Apci_ParameterCodeCaption> ParameterCodeCaptionsDict { get; set; } = new Dictionary<string, Apci_ParameterCodeCaption>();
        public Dictionary<string, Apci_ParameterCodeDescription> ParameterCodeDescriptionsDict { get; set; } = new Dictionary<string, Apci_ParameterCodeDescription>();
    }
}
