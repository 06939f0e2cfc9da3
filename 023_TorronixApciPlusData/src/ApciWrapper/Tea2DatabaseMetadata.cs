  /*
   * Keeps an in-memory set of metadata tables (MID captions, MIDs, part numbers, parameter codes,
   * units, quantities, measurement locales, enum values, PIDs, PPIDs, passwords, filter and
   * parameter groups) and folds incremental updates into it. Two Merge overloads accept either a
   * Tea2DatabaseMetadata_Server update or another Tea2DatabaseMetadata. Both run the same
   * sequence: return on null or when every counted collection of the update is empty, then upsert
   * each table they handle by its key fields. Most tables are Lists updated by removing every
   * entry with equal key fields and appending the incoming one. Part numbers and parameter codes
   * go into string-keyed dictionaries, and MID captions are patched in place. The instance is
   * changed directly and nothing here synchronizes access, so a merge must not overlap another
   * merge or an enumeration of these collections.
   */
  using System;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Marked serializable so the whole set, including the auto-property backing fields and
    /// LastUpdatedDate, can be stored and restored as one object graph.
    /// </summary>
    [Serializable]
    public class Tea2DatabaseMetadata
    {
        
        /// <summary>
        /// Creates every collection empty, so a new instance can be merged into or passed to Merge
        /// without null checks. The setters are public, though, and a collection replaced with null
        /// makes Merge throw NullReferenceException when it reads Count or calls ToList on it.
        /// </summary>
        public Tea2DatabaseMetadata()
        {
            MIDCaptions = new List<Apci_MIDCaption>();
            // Part numbers are kept here by their PartNumber string. Both Merge overloads write to
            // this dictionary, never to the Partnumbers list.
            PartnumberDict = new Dictionary<string, Apci_PartNumber>();
            Mids = new List<Apci_Mid>();
            Languages = new List<Apci_Language>();
            CoupledSubDatasets = new List<Apci_CoupledSubDataset>();
            // Parameter codes are kept here by their ParameterCode string. Both Merge overloads
            // write to this dictionary, never to the ParameterCodes list.
            ParameterCodeDict = new Dictionary<string, Apci_ParameterCode>();
            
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
            // These two lists are created but neither Merge overload adds to them or reads them on
            // this instance, so their contents are independent of the dictionaries above.
            Partnumbers = new List<Apci_PartNumber>();
            ParameterCodes = new List<Apci_ParameterCode>();
        }

        /// <summary>
        /// Entries are identified by the pair (MidNumber, ProductId). Merge uses SingleOrDefault on
        /// this pair, so at most one caption per pair may be present, or the next merge that
        /// touches that pair throws.
        /// </summary>
        public List<Apci_MIDCaption> MIDCaptions
        {
            get;
            set;
        }

        public Dictionary<string, Apci_PartNumber> PartnumberDict
        {
            get;
            set;
        }
        
        public List<Apci_Mid> Mids
        {
            get;
            set;
        }
        
        public List<Apci_Language> Languages
        {
            get;
            set;
        }

        public List<Apci_CoupledSubDataset> CoupledSubDatasets
        {
            get;
            set;
        }

        public Dictionary<string, Apci_ParameterCode> ParameterCodeDict
        {
            get;
            set;
        }

        public List<Apci_FilterGroup> FilterGroups
        {
            get;
            set;
        }

        public List<Apci_ParameterGroup> ParameterGroups
        {
            get;
            set;
        }

        public List<Apci_ProductGroupMidParameter> ProductGroupMidParameters
        {
            get;
            set;
        }

        public List<Apci_ProductGroupMid> ProductGroupMids
        {
            get;
            set;
        }

        public List<Apci_UnitTo> UnitTos
        {
            get;
            set;
        }

        public List<Apci_MeasurementLocale> MeasurementLocales
        {
            get;
            set;
        }

        public List<Apci_MeasurementLocaleUnit> MeasurementLocaleUnits
        {
            get;
            set;
        }

        public List<Apci_Unit> Units
        {
            get;
            set;
        }

        public List<Apci_Quantity> Quantitys
        {
            get;
            set;
        }

        public List<Apci_EnumValue> EnumValues
        {
            get;
            set;
        }

        public List<Apci_PID> PIDs
        {
            get;
            set;
        }

        public List<Apci_PPID> PPIDs
        {
            get;
            set;
        }

        public List<Apci_RamPassword> RamPasswords
        {
            get;
            set;
        }

        public List<Apci_FlashPassword> FlashPasswords
        {
            get;
            set;
        }

        public List<Apci_EEPROMPassword> EEPROMPasswords
        {
            get;
            set;
        }

        public List<Apci_PartNumber> Partnumbers
        {
            get;
            set;
        }

        public List<Apci_ParameterCode> ParameterCodes
        {
            get;
            set;
        }
        
        /// <summary>
        /// Neither Merge overload reads or changes this value, so it reflects only what was last
        /// assigned to it directly.
        /// </summary>
        public DateTime LastUpdatedDate { get; set;}

        /// <summary>
        /// Upserts an update in the server shape into this instance. For part numbers and parameter
        /// codes it reads the update's Partnumbers and ParameterCodes lists and keys them by each
        /// item's PartNumber or ParameterCode. Tables are merged one after another in the order
        /// below. An exception partway through, such as a duplicate caption or a null dictionary
        /// key, leaves the earlier tables already changed and the later ones untouched.
        /// </summary>
        public void Merge(Tea2DatabaseMetadata_Server other)
        {
            // Every iteration of every merge loop below sets this to true; it is read only by the
            // check at the end.
            bool mergeDone = false;
            // A null update is ignored without error.
            if (other == null)
            {
                return;
            }

            // Languages and CoupledSubDatasets have no merge step below, so they are left out of
            // this check; an update holding only those returns here unchanged.
            if (other.MIDCaptions.Count == 0 && other.Partnumbers.Count == 0 && other.Mids.Count == 0 && other.ParameterCodes.Count == 0 && other.FilterGroups.Count == 0 && other.ParameterGroups.Count == 0 && other.ProductGroupMidParameters.Count == 0 && other.ProductGroupMids.Count == 0 && other.UnitTos.Count == 0 && other.MeasurementLocales.Count == 0 && other.MeasurementLocaleUnits.Count == 0 && other.Units.Count == 0 && other.Quantitys.Count == 0 && other.EnumValues.Count == 0 && other.PIDs.Count == 0 && other.PPIDs.Count == 0 && other.RamPasswords.Count == 0 && other.FlashPasswords.Count == 0 && other.EEPROMPasswords.Count == 0)
            {
                return;
            }

            #region MID Captions
            // Unlike the list tables below, an existing caption is kept as the same object and
            // only its CaptionId is overwritten. Any other fields of the incoming caption are
            // dropped for a pair that already exists.
            foreach (Apci_MIDCaption apci2 in other.MIDCaptions)
            {
                // SingleOrDefault throws InvalidOperationException if two stored captions share
                // this MidNumber and ProductId. A caption added earlier in this same loop is also
                // searched. So if the update holds two captions for pair (5, 1) with CaptionId A
                // and then B, the first is added and the second sets that added caption's
                // CaptionId to B.
                Apci_MIDCaption apci = this.MIDCaptions.SingleOrDefault((Apci_MIDCaption p) => p.MidNumber == apci2.MidNumber && p.ProductId == apci2.ProductId);
                if (apci == null)
                {
                    MIDCaptions.Add(apci2);
                }
                else
                {
                    apci.CaptionId = apci2.CaptionId;
                }
                mergeDone = true;
            }
            #endregion


            #region Apci_MeasurementLocaleUnit

            // Each table from here on follows one pattern. For every incoming item, every stored
            // item with equal key fields (here MeasurementLocale, QuantityCode and UnitGroup) is
            // removed, then the incoming item is appended. The cost is one full scan of the stored
            // list per incoming item.
            foreach (var aa in other.MeasurementLocaleUnits)
            {
                // The inner loop walks a ToList snapshot because removing from a List while a
                // foreach is running over that same List throws InvalidOperationException. The
                // snapshot also lets every matching entry be removed in one pass, so stored
                // duplicates of a key collapse to the single incoming item.
                foreach (var aaa in MeasurementLocaleUnits.ToList())
                {
                    if (aaa.MeasurementLocale == aa.MeasurementLocale && aaa.QuantityCode == aa.QuantityCode && aaa.UnitGroup == aa.UnitGroup)
                    {
                        MeasurementLocaleUnits.Remove(aaa);
                    }
                }

                // A replaced entry moves to the end instead of keeping its position. Later
                // incoming items are checked against entries appended here, so when the update
                // holds two items with the same key, the last one is the one kept.
                MeasurementLocaleUnits.Add(aa);
                mergeDone = true;
            }
            #endregion 

            #region Apci_Mid

            // Keyed by MidNumber alone. For example, stored [M1 (MidNumber 10), M2 (MidNumber 20)]
            // merged with incoming [N (MidNumber 10)] gives [M2, N].
            foreach (var aa in other.Mids)
            {
                foreach (var aaa in Mids.ToList())
                {
                    if (aaa.MidNumber == aa.MidNumber)
                    {
                        Mids.Remove(aaa);
                    }
                }

                Mids.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_ParameterCode
            // Parameter codes from the update list land in ParameterCodeDict under each item's
            // ParameterCode. A null ParameterCode makes the dictionary throw
            // ArgumentNullException.
            foreach (var aa in other.ParameterCodes)
            {
                // The ContainsKey branch overwrites an existing key and the else branch adds a new
                // one. Together they act like a plain indexer assignment, so a repeated code in
                // the update leaves the last item stored.
                if (ParameterCodeDict.ContainsKey(aa.ParameterCode))
                {
                    ParameterCodeDict[aa.ParameterCode] = aa;
                }
                else
                {
                    ParameterCodeDict.Add(aa.ParameterCode, aa);
                }

                mergeDone = true;
            }
            #endregion

            #region Apci_EnumValue

            // Enum values are identified by the pair (EnumCode, EnumValueCode), so one EnumCode
            // can hold many values, and only the exact pair is replaced.
            foreach (var aa in other.EnumValues)
            {
                foreach (var aaa in EnumValues.ToList())
                {
                    if (aaa.EnumCode == aa.EnumCode && aaa.EnumValueCode == aa.EnumValueCode)
                    {
                        EnumValues.Remove(aaa);
                    }
                }

                EnumValues.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_EEPROMPassword

            // EEPROM passwords are keyed per part number and area, so each AreaNumber of a part is
            // replaced separately.
            foreach (var aa in other.EEPROMPasswords)
            {
                foreach (var aaa in EEPROMPasswords.ToList())
                {
                    if (aaa.PartNumber == aa.PartNumber && aaa.AreaNumber == aa.AreaNumber)
                    {
                        EEPROMPasswords.Remove(aaa);
                    }
                }

                EEPROMPasswords.Add(aa);
                mergeDone = true;
            }
            #endregion
            #region Apci_FlashPassword

            // Flash passwords are keyed by PartNumber alone, leaving at most one stored entry per
            // part after a merge that touches it.
            foreach (var aa in other.FlashPasswords)
            {
                foreach (var aaa in FlashPasswords.ToList())
                {
                    if (aaa.PartNumber == aa.PartNumber)
                    {
                        FlashPasswords.Remove(aaa);
                    }
                }

                FlashPasswords.Add(aa);
                mergeDone = true;
            }
            #endregion
            #region Apci_RamPassword

            // RAM passwords use the same single-key rule as flash passwords: one entry per
            // PartNumber after the merge.
            foreach (var aa in other.RamPasswords)
            {
                foreach (var aaa in RamPasswords.ToList())
                {
                    if (aaa.PartNumber == aa.PartNumber)
                    {
                        RamPasswords.Remove(aaa);
                    }
                }

                RamPasswords.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_PartNumber
            // Same dictionary upsert as for parameter codes, keyed by PartNumber. A stored "P1"
            // entry is replaced by an incoming "P1" item, and an unknown key is added.
            foreach (var aa in other.Partnumbers)
            {
                if (PartnumberDict.ContainsKey(aa.PartNumber))
                {
                    PartnumberDict[aa.PartNumber] = aa;
                }
                else
                {
                    PartnumberDict.Add(aa.PartNumber, aa);
                }

                mergeDone = true;
            }
            #endregion



            #region Apci_ProductGroupMid

            // Product group MIDs are keyed by (ProductId, MidNumber), the same pair that
            // identifies MID captions.
            foreach (var aa in other.ProductGroupMids)
            {
                foreach (var aaa in ProductGroupMids.ToList())
                {
                    if (aaa.ProductId == aa.ProductId && aaa.MidNumber == aa.MidNumber)
                    {
                        ProductGroupMids.Remove(aaa);
                    }
                }

                ProductGroupMids.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_ProductGroupMidParameter

            // The same product and MID pair extended with ParameterCode, so each parameter of a
            // product group MID is replaced on its own.
            foreach (var aa in other.ProductGroupMidParameters)
            {
                foreach (var aaa in ProductGroupMidParameters.ToList())
                {
                    if (aaa.ProductId == aa.ProductId && aaa.MidNumber == aa.MidNumber && aaa.ParameterCode == aa.ParameterCode)
                    {
                        ProductGroupMidParameters.Remove(aaa);
                    }
                }

                ProductGroupMidParameters.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_MeasurementLocale

            // Measurement locales are keyed by MeasurementLocaleCode only.
            foreach (var aa in other.MeasurementLocales)
            {
                foreach (var aaa in MeasurementLocales.ToList())
                {
                    if (aaa.MeasurementLocaleCode == aa.MeasurementLocaleCode)
                    {
                        MeasurementLocales.Remove(aaa);
                    }
                }

                MeasurementLocales.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_Quantity

            // Quantities are keyed by QuantityCode only; units and unit conversions below hang off
            // this code.
            foreach (var aa in other.Quantitys)
            {
                foreach (var aaa in Quantitys.ToList())
                {
                    if (aaa.QuantityCode == aa.QuantityCode)
                    {
                        Quantitys.Remove(aaa);
                    }
                }

                Quantitys.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_Unit

            // Units are keyed by (QuantityCode, UnitCode), so the same UnitCode under two
            // quantities stays as two entries.
            foreach (var aa in other.Units)
            {
                foreach (var aaa in Units.ToList())
                {
                    if (aaa.QuantityCode == aa.QuantityCode && aaa.UnitCode == aa.UnitCode)
                    {
                        Units.Remove(aaa);
                    }
                }

                Units.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_UnitTo

            // Unit conversions add UnitToCode to the unit key, so each from-unit and to-unit pair
            // within a quantity is replaced separately.
            foreach (var aa in other.UnitTos)
            {
                foreach (var aaa in UnitTos.ToList())
                {
                    if (aaa.QuantityCode == aa.QuantityCode && aaa.UnitCode == aa.UnitCode && aaa.UnitToCode == aa.UnitToCode)
                    {
                        UnitTos.Remove(aaa);
                    }
                }

                UnitTos.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_PPID

            // PPIDs are keyed by PpidNumber only.
            foreach (var aa in other.PPIDs)
            {
                foreach (var aaa in PPIDs.ToList())
                {
                    if (aaa.PpidNumber == aa.PpidNumber)
                    {
                        PPIDs.Remove(aaa);
                    }
                }

                PPIDs.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_PID

            // PIDs are keyed by PidNumber only.
            foreach (var aa in other.PIDs)
            {
                foreach (var aaa in PIDs.ToList())
                {
                    if (aaa.PidNumber == aa.PidNumber)
                    {
                        PIDs.Remove(aaa);
                    }
                }

                PIDs.Add(aa);
                mergeDone = true;
            }
            #endregion


            

            #region Apci_FilterGroup

            // Filter groups are keyed by (FilterGroupID, ParameterCode), so one group holds many
            // parameter rows and each row is replaced individually.
            foreach (var aa in other.FilterGroups)
            {
                foreach (var aaa in FilterGroups.ToList())
                {
                    if (aaa.FilterGroupID == aa.FilterGroupID && aaa.ParameterCode == aa.ParameterCode)
                    {
                        FilterGroups.Remove(aaa);
                    }
                }

                FilterGroups.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_ParameterGroup

            // Parameter groups are keyed by (GroupCode, ParameterCode), the same row-per-parameter
            // shape as filter groups.
            foreach (var aa in other.ParameterGroups)
            {
                foreach (var aaa in ParameterGroups.ToList())
                {
                    if (aaa.GroupCode == aa.GroupCode && aaa.ParameterCode == aa.ParameterCode)
                    {
                        ParameterGroups.Remove(aaa);
                    }
                }

                ParameterGroups.Add(aa);
                mergeDone = true;
            }
            #endregion

            if (!mergeDone)
                throw new Exception("Fixa!!");
        }

        /// <summary>
        /// Upserts another instance of this same class into this one with the same order and key
        /// rules as the server overload. It reads the other instance's PartnumberDict and
        /// ParameterCodeDict pairs rather than its Partnumbers and ParameterCodes lists, so those
        /// two lists on the other instance are neither checked nor merged. Languages and
        /// CoupledSubDatasets are not merged here either. Passing this instance itself throws
        /// InvalidOperationException as soon as a list table is non-empty, because the outer
        /// foreach then walks a list that the loop body changes.
        /// </summary>
        public void Merge(Tea2DatabaseMetadata other)
        {


            bool mergeDone = false;
            if (other == null)
            {
                return;
            }

            // The emptiness test counts the two dictionaries instead of the Partnumbers and
            // ParameterCodes lists. An update whose only content is in those lists, in Languages
            // or in CoupledSubDatasets therefore returns here unchanged.
            if (other.MIDCaptions.Count == 0 && other.PartnumberDict.Count == 0 && other.Mids.Count == 0 && other.ParameterCodeDict.Count == 0 && other.FilterGroups.Count == 0 && other.ParameterGroups.Count == 0 && other.ProductGroupMidParameters.Count == 0 && other.ProductGroupMids.Count == 0 && other.UnitTos.Count == 0 && other.MeasurementLocales.Count == 0 && other.MeasurementLocaleUnits.Count == 0 && other.Units.Count == 0 && other.Quantitys.Count == 0 && other.EnumValues.Count == 0 && other.PIDs.Count == 0 && other.PPIDs.Count == 0 && other.RamPasswords.Count == 0 && other.FlashPasswords.Count == 0 && other.EEPROMPasswords.Count == 0)
            {
                return;
            }

            #region MID Captions
            // Same in-place caption patch as in the server overload. SingleOrDefault throws if
            // this instance already holds two captions with the same MidNumber and ProductId.
            foreach (Apci_MIDCaption apci2 in other.MIDCaptions)
            {
                Apci_MIDCaption apci = MIDCaptions.SingleOrDefault((Apci_MIDCaption p) => p.MidNumber == apci2.MidNumber && p.ProductId == apci2.ProductId);
                if (apci == null)
                {
                    MIDCaptions.Add(apci2);
                }
                else
                {
                    apci.CaptionId = apci2.CaptionId;
                }
                mergeDone = true;
            }
            #endregion


            #region Apci_MeasurementLocaleUnit

            // Same remove-then-append rule as the server overload, keyed by MeasurementLocale,
            // QuantityCode and UnitGroup. A replaced entry moves to the end of the list.
            foreach (var aa in other.MeasurementLocaleUnits)
            {
                foreach (var aaa in MeasurementLocaleUnits.ToList())
                {
                    if (aaa.MeasurementLocale == aa.MeasurementLocale && aaa.QuantityCode == aa.QuantityCode && aaa.UnitGroup == aa.UnitGroup)
                    {
                        MeasurementLocaleUnits.Remove(aaa);
                    }
                }

                MeasurementLocaleUnits.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_Mid

            // MIDs are again keyed by MidNumber alone, so an incoming MID replaces every stored
            // MID with that number.
            foreach (var aa in other.Mids)
            {
                foreach (var aaa in Mids.ToList())
                {
                    if (aaa.MidNumber == aa.MidNumber)
                    {
                        Mids.Remove(aaa);
                    }
                }

                Mids.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_ParameterCode
            // The other instance's key is reused as is instead of being read from the value. An
            // entry stored under a key that differs from its own ParameterCode keeps that key
            // here.
            foreach (var aa in other.ParameterCodeDict)
            {
                if (ParameterCodeDict.ContainsKey(aa.Key))
                {
                    ParameterCodeDict[aa.Key] = aa.Value;
                }
                else
                {
                    ParameterCodeDict.Add(aa.Key, aa.Value);
                }

                mergeDone = true;
            }
            #endregion

            #region Apci_EnumValue

            // Enum values are matched on (EnumCode, EnumValueCode) exactly as in the server
            // overload.
            foreach (var aa in other.EnumValues)
            {
                foreach (var aaa in EnumValues.ToList())
                {
                    if (aaa.EnumCode == aa.EnumCode && aaa.EnumValueCode == aa.EnumValueCode)
                    {
                        EnumValues.Remove(aaa);
                    }
                }

                EnumValues.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_EEPROMPassword

            // The password tables keep their keys: EEPROM by (PartNumber, AreaNumber), and the
            // flash and RAM tables below by PartNumber alone.
            foreach (var aa in other.EEPROMPasswords)
            {
                foreach (var aaa in EEPROMPasswords.ToList())
                {
                    if (aaa.PartNumber == aa.PartNumber && aaa.AreaNumber == aa.AreaNumber)
                    {
                        EEPROMPasswords.Remove(aaa);
                    }
                }

                EEPROMPasswords.Add(aa);
                mergeDone = true;
            }
            #endregion
            #region Apci_FlashPassword

            foreach (var aa in other.FlashPasswords)
            {
                foreach (var aaa in FlashPasswords.ToList())
                {
                    if (aaa.PartNumber == aa.PartNumber)
                    {
                        FlashPasswords.Remove(aaa);
                    }
                }

                FlashPasswords.Add(aa);
                mergeDone = true;
            }
            #endregion
            #region Apci_RamPassword

            foreach (var aa in other.RamPasswords)
            {
                foreach (var aaa in RamPasswords.ToList())
                {
                    if (aaa.PartNumber == aa.PartNumber)
                    {
                        RamPasswords.Remove(aaa);
                    }
                }

                RamPasswords.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_PartNumber
            // Part numbers are copied pair by pair under the other instance's keys. An existing
            // key is overwritten and a new key is added.
            foreach (var aa in other.PartnumberDict)
            {
                if (PartnumberDict.ContainsKey(aa.Key))
                {
                    PartnumberDict[aa.Key] = aa.Value;
                }
                else
                {
                    PartnumberDict.Add(aa.Key, aa.Value);
                }

                mergeDone = true;
            }
            #endregion



            #region Apci_ProductGroupMid

            // The product group tables keep their keys: (ProductId, MidNumber) here, plus
            // ParameterCode in the table below.
            foreach (var aa in other.ProductGroupMids)
            {
                foreach (var aaa in ProductGroupMids.ToList())
                {
                    if (aaa.ProductId == aa.ProductId && aaa.MidNumber == aa.MidNumber)
                    {
                        ProductGroupMids.Remove(aaa);
                    }
                }

                ProductGroupMids.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_ProductGroupMidParameter

            foreach (var aa in other.ProductGroupMidParameters)
            {
                foreach (var aaa in ProductGroupMidParameters.ToList())
                {
                    if (aaa.ProductId == aa.ProductId && aaa.MidNumber == aa.MidNumber && aaa.ParameterCode == aa.ParameterCode)
                    {
                        ProductGroupMidParameters.Remove(aaa);
                    }
                }

                ProductGroupMidParameters.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_MeasurementLocale

            // Locale, quantity, unit and unit-conversion tables follow with the same keys as in
            // the server overload: locale code, quantity code, then the growing unit key.
            foreach (var aa in other.MeasurementLocales)
            {
                foreach (var aaa in MeasurementLocales.ToList())
                {
                    if (aaa.MeasurementLocaleCode == aa.MeasurementLocaleCode)
                    {
                        MeasurementLocales.Remove(aaa);
                    }
                }

                MeasurementLocales.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_Quantity

            foreach (var aa in other.Quantitys)
            {
                foreach (var aaa in Quantitys.ToList())
                {
                    if (aaa.QuantityCode == aa.QuantityCode)
                    {
                        Quantitys.Remove(aaa);
                    }
                }

                Quantitys.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_Unit

            foreach (var aa in other.Units)
            {
                foreach (var aaa in Units.ToList())
                {
                    if (aaa.QuantityCode == aa.QuantityCode && aaa.UnitCode == aa.UnitCode)
                    {
                        Units.Remove(aaa);
                    }
                }

                Units.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_UnitTo

            foreach (var aa in other.UnitTos)
            {
                foreach (var aaa in UnitTos.ToList())
                {
                    if (aaa.QuantityCode == aa.QuantityCode && aaa.UnitCode == aa.UnitCode && aaa.UnitToCode == aa.UnitToCode)
                    {
                        UnitTos.Remove(aaa);
                    }
                }

                UnitTos.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_PPID

            // PPIDs and then PIDs are replaced by their number alone, in that order, as in the
            // server overload.
            foreach (var aa in other.PPIDs)
            {
                foreach (var aaa in PPIDs.ToList())
                {
                    if (aaa.PpidNumber == aa.PpidNumber)
                    {
                        PPIDs.Remove(aaa);
                    }
                }

                PPIDs.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_PID

            foreach (var aa in other.PIDs)
            {
                foreach (var aaa in PIDs.ToList())
                {
                    if (aaa.PidNumber == aa.PidNumber)
                    {
                        PIDs.Remove(aaa);
                    }
                }

                PIDs.Add(aa);
                mergeDone = true;
            }
            #endregion




            #region Apci_FilterGroup

            // Filter groups are matched on (FilterGroupID, ParameterCode), so only the exact row
            // is replaced.
            foreach (var aa in other.FilterGroups)
            {
                foreach (var aaa in FilterGroups.ToList())
                {
                    if (aaa.FilterGroupID == aa.FilterGroupID && aaa.ParameterCode == aa.ParameterCode)
                    {
                        FilterGroups.Remove(aaa);
                    }
                }

                FilterGroups.Add(aa);
                mergeDone = true;
            }
            #endregion

            #region Apci_ParameterGroup

            // Parameter groups are the last table merged. Everything above has already been
            // applied when this loop runs.
            foreach (var aa in other.ParameterGroups)
            {
                foreach (var aaa in ParameterGroups.ToList())
                {
                    if (aaa.GroupCode == aa.GroupCode && aaa.ParameterCode == aa.ParameterCode)
                    {
                        ParameterGroups.Remove(aaa);
                    }
                }

                ParameterGroups.Add(aa);
                mergeDone = true;
            }
            #endregion

            // This is reached only when the other set passed the empty check yet no merge loop ran.
            if (!mergeDone)
                throw new Exception("Fixa!!");
        }
    }
}
