/*
 * Static read-only lookups that turn the database reached through Tea2PlusData into DataTables,
 * caption strings, a byte order and a part-number check. No state is kept between calls, since
 * each method fetches the core context again from the Tea2PlusData it is given. Table methods
 * first declare a fixed set of columns and then add rows by position, so a query that matches
 * nothing still returns every column with no rows. Caption lookups pass a StringBuilder to a DB*
 * call, which fills it and returns an APCIDBReturnCodes value; only SUCCESS returns the filled
 * text.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.Data.ApciWrapper;

namespace Torronix.ApciPlus.Data.Tea2
{
    public class ScriptBuilderDataFetcher
    {
        public static object GetByteOrder(string mswPartNumber, Tea2PlusData tea2PlusData)
        {
            // Null when the MSW has no SwAdditionals entry with exactly this part number, and the
            // object is returned boxed so callers must handle null. An unknown MSW also gives
            // null.
            return tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.GetMsw(mswPartNumber)?.SwAdditionals.FirstOrDefault(x => x.PartNumber == mswPartNumber)?.ByteOrder;
        }

        public static DateTime? GetDbLastUpdateTime(Tea2PlusData tea2PlusData)
        {
            return tea2PlusData.GetTEACoreContext().Tea2PlusData.GetLastUpdate()?.LocalUpdateTime;
        }

        public static bool MswExists(string swPartNo, Tea2PlusData tea2PlusData)
        {
            var tea2ApciDataContext = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext;
            var msw = tea2ApciDataContext.GetMsw(swPartNo);
            if (null == msw)
            {
                return false;
            }

            // A matching MSW alone is not enough: the result is true only when at least one
            // SwAdditionals entry has exactly this part number. Select and Distinct do not change
            // what Any reports.
            return msw.SwAdditionals.Where(x => x.PartNumber == swPartNo).Select(x => x.PartNumber).Distinct().Any();
        }

        /// <summary>
        /// Gives "" rather than null when the lookup fails, so the UnitCaption cell in
        /// GetParameterCodeInfo is never null. The call passes unitCode before quantityCode, the
        /// reverse of this method's own parameter order.
        /// </summary>
        private static string GetUnitCaption(byte quantityCode, byte unitCode, Tea2PlusData tea2PlusData)
        {
            var tea2ApciDataContext = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext;
            var unitCaptionResult = new StringBuilder("");
            var result = tea2ApciDataContext.DBGetUnitCaption(unitCode, quantityCode, unitCaptionResult);

            if (result == APCIDBReturnCodes.SUCCESS)
            {
                return unitCaptionResult.ToString();
            }

            return "";
        }

        public static DataTable GetParameterCodeInfo(string parameterCode, Tea2PlusData tea2PlusData)
        {
            // These columns are added without a type, so they are string columns and each value is
            // converted to text as the row is added.
            DataTable dt = new DataTable();
            dt.Columns.Add("NumberOfDecimals");
            dt.Columns.Add("Invert");
            dt.Columns.Add("EnumCode");
            dt.Columns.Add("UnitCaption");
            dt.Columns.Add("PreOffset");
            dt.Columns.Add("Resolution");
            dt.Columns.Add("Offset");
            dt.Columns.Add("Format");
            dt.Columns.Add("DataSize");
            dt.Columns.Add("Signed");
            dt.Columns.Add("XAxisNumberOfData");
            dt.Columns.Add("YAxisNumberOfData");
            dt.Columns.Add("QuantityCode");
            dt.Columns.Add("UnitCode");
            dt.Columns.Add("ParameterCode");
            dt.Columns.Add("EditLevel");
            dt.Columns.Add("Level");
            dt.Columns.Add("MinParameterCode");
            dt.Columns.Add("MaxParameterCode");

            // A null or empty parameterCode returns every parameter code, and any other value
            // keeps only exact matches. Rows follow the enumeration order of the dictionary's
            // Values, and each row makes its own unit caption lookup.
            var data = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.Tea2DatabaseAll.DatabaseMetadata.ParameterCodeDict.Values
                .Where(pc => string.IsNullOrEmpty(parameterCode) || pc.ParameterCode == parameterCode)
                .Select(pc => new
                {
                    pc.NumberOfDecimals,
                    pc.Invert,
                    pc.EnumCode,
                    UnitCaption = GetUnitCaption(pc.QuantityCode, pc.UnitCode, tea2PlusData),
                    pc.PreOffset,
                    pc.Resolution,
                    pc.Offset,
                    pc.Format,
                    pc.DataSize,
                    pc.Signed,
                    pc.XAxisNumberOfData,
                    pc.YAxisNumberOfData,
                    pc.QuantityCode,
                    pc.UnitCode,
                    pc.ParameterCode,
                    pc.EditLevel,
                    pc.Level,
                    pc.MinParameterCode,
                    pc.MaxParameterCode
                })
                .ToList();

            // Values are added by position, so their order must match the column order declared
            // above; a swap would put data under the wrong header.
            data.ForEach(x => dt.Rows.Add(
               x.NumberOfDecimals,
               x.Invert,
               x.EnumCode,
               x.UnitCaption,
               x.PreOffset,
               x.Resolution,
               x.Offset,
               x.Format,
               x.DataSize,
               x.Signed,
               x.XAxisNumberOfData,
               x.YAxisNumberOfData,
               x.QuantityCode,
               x.UnitCode,
               x.ParameterCode,
               x.EditLevel,
               x.Level,
               x.MinParameterCode,
               x.MaxParameterCode
            ));

            return dt;
        }


        public static DataTable GetDataParameterDataTable(string mswPartNumber, byte targetAddress, Collection<string> parameters, Tea2PlusData tea2PlusData)
        {
            // Columns are declared before the MSW check so that the early return still gives
            // callers the full column set.
            DataTable dt = new DataTable();
            dt.Columns.Add("ParameterCode");
            dt.Columns.Add("Address");
            dt.Columns.Add("AreaNumber");
            dt.Columns.Add("FX");
            dt.Columns.Add("TargetAddress");
            dt.Columns.Add("EditLevel");
            dt.Columns.Add("Level");
            dt.Columns.Add("Format");
            dt.Columns.Add("Min");
            dt.Columns.Add("Max");
            dt.Columns.Add("MinParameterCode");
            dt.Columns.Add("MaxParameterCode");
            dt.Columns.Add("EnumCode");

            if (tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.GetMsw(mswPartNumber) == null || mswPartNumber == null)
            {
                return dt;
            }

            // The inner join drops any MSW parameter whose code has no ParameterCodeDict entry.
            // parameters must not be null, and an empty collection gives no rows. Because every
            // row shares MidNumber == targetAddress, the orderby sorts by AreaNumber and then by
            // ParameterCode.
            var data = (from p in tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.MswDatabases[mswPartNumber].MswParameters
                        join
                        pc in tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.Tea2DatabaseAll.DatabaseMetadata.ParameterCodeDict.Values on p.ParameterCode equals pc.ParameterCode
                        where p.MidNumber == targetAddress && p.PartNumber == mswPartNumber && parameters.Contains(p.ParameterCode)
                        orderby p.MidNumber, p.AreaNumber, p.ParameterCode
                        select
                            new
                            {
                                // MidNumber fills both TargetAddress and FX, so those two columns
                                // always hold the same value.
                                TargetAddress = p.MidNumber,
                                p.ParameterCode,
                                p.Address,
                                p.AreaNumber,
                                Length = (pc.DataSize * pc.XAxisNumberOfData * pc.YAxisNumberOfData),
                                FX = p.MidNumber,
                                p.PartNumber,
                                ParameterCode1 = p.ParameterCode,
                                pc.EditLevel,
                                pc.Level,
                                pc.Format,
                                pc.Min,
                                pc.Max,
                                pc.MinParameterCode,
                                pc.MaxParameterCode,
                                pc.EnumCode
                            }).ToList();

            // Only the thirteen fields listed here reach the table, in column order; the other
            // members of the anonymous object are not written.
            data.ForEach(x => dt.Rows.Add(
                x.ParameterCode,
                x.Address,
                x.AreaNumber,
                x.FX,
                x.TargetAddress,
                x.EditLevel,
                x.Level,
                x.Format,
                x.Min,
                x.Max,
                x.MinParameterCode,
                x.MaxParameterCode,
                x.EnumCode
            ));

            return dt;
        }


        public static DataTable GetEnumInfo(int enumCode, Tea2PlusData tea2PlusData)
        {
            // Unlike the other tables, these columns are typed, so values that cannot convert to
            // byte, double and string make Rows.Add fail.
            DataTable dt = new DataTable();
            dt.Columns.Add("EnumValueCode", typeof(byte));
            dt.Columns.Add("EnumValue", typeof(double));
            dt.Columns.Add("EnumValueCaption", typeof(string));

            // ToList takes the matching entries before the loop starts, and each entry then gets
            // its own caption lookup.
            foreach (var enumValues in tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.Tea2DatabaseAll.DatabaseMetadata.EnumValues.Where(p => p.EnumCode == enumCode).ToList())
            {
                StringBuilder enumValueCaption = new StringBuilder();
                // The return code is discarded, so a failed lookup still adds a row, with whatever
                // text the builder holds.
                _ = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.DBGetEnumValueCaption(enumValues.EnumCode, enumValues.EnumValueCode, enumValueCaption);
                dt.Rows.Add(enumValues.EnumValueCode, enumValues.EnumValue, enumValueCaption);
            }

            return dt;
        }

        /// <summary>
        /// One row is added per coupling record of the matched parameter. Its CoupledParameterCode
        /// is found by following CoupledParameterId back to a parameter Id in the same MSW.
        /// </summary>
        public static DataTable GetCoupledParametersDataTable(byte targetAddress, string mswPartNumber, string parameterCode,
            Tea2PlusData tea2PlusData)
        {
            var msw = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.GetMsw(mswPartNumber);
            DataTable dt = new DataTable();
            dt.Columns.Add("TargetAddress");
            dt.Columns.Add("MswPartNumber");
            dt.Columns.Add("ParameterCode");
            dt.Columns.Add("CoupledParameterCode");
            dt.Columns.Add("Id");
            dt.Columns.Add("CoupledParameterValue");
            dt.Columns.Add("Operator");
            dt.Columns.Add("ParentId");

            if (msw == null)
            {
                return dt;
            }

            // Two inner joins: a coupling is kept only when both its owning parameter and its
            // coupled parameter exist in the same MSW. An unknown part number returns the empty
            // table above.
            var data = (from p in msw.MswParameters
                        join
                            c in msw.CoupledParameters on p.Id equals c.ParameterId
                        join
                            p2 in msw.MswParameters on c.CoupledParameterId equals p2.Id
                        where p.MidNumber == targetAddress
                              && p.PartNumber == mswPartNumber &&
                              p.ParameterCode == parameterCode
                        select
                            new
                            {
                                // MidNumber and PartNumber repeat the filter inputs, so every row
                                // holds the same TargetAddress and MswPartNumber.
                                p.MidNumber,
                                p.PartNumber,
                                ParameterCode = p.ParameterCode,
                                CoupledParameterCode = p2.ParameterCode,
                                c.Id,
                                c.CoupledParameterValue,
                                c.Operator,
                                c.ParentId,
                            }).ToList();

            data.ForEach(x => dt.Rows.Add(
                x.MidNumber,
                x.PartNumber,
                x.ParameterCode,
                x.CoupledParameterCode,
                x.Id,
                x.CoupledParameterValue,
                x.Operator,
                x.ParentId
            ));

            return dt;
        }


        public static DataTable GetEepromPasswordDataTable(int areaNumber, string mswPartNumber, Tea2PlusData tea2PlusData)
        {
            // Both the area number and the part number must match exactly. The query is deferred,
            // so it runs again at each Any and ToList below.
            var eepromPasswords = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.Tea2DatabaseAll.DatabaseMetadata.EEPROMPasswords.Where(
                x => x.AreaNumber == areaNumber &&
                     x.PartNumber == mswPartNumber);

            DataTable dt = new DataTable();
            dt.Columns.Add("PasswordMsb");
            dt.Columns.Add("PasswordLsb");
            dt.Columns.Add("RWPasswordMsb");
            dt.Columns.Add("RWPasswordLsb");
            dt.Columns.Add("ChecksumAddress");

            // The guard does not change the result: with no match ToList would be empty and no row
            // would be added.
            if (eepromPasswords.Any())
            {
                // The high byte of each pair goes to the Msb column and the low byte to the Lsb
                // column, once for the read password and once for the read-write password.
                eepromPasswords.ToList().ForEach(x => dt.Rows.Add(
                    x.PWReadHighByte,
                    x.PWReadLowByte,
                    x.PWReadWriteHighByte,
                    x.PWReadWriteLowByte,
                    x.ChecksumAddress
                ));
            }
            
            return dt;
        }

        public static DataTable GetFlashPasswordDataTable(string mswPartNumber, Tea2PlusData tea2PlusData)
        {
            // Only the part number is matched here; flash passwords have no area filter.
            var flashPasswords = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.Tea2DatabaseAll.DatabaseMetadata.FlashPasswords.Where(
                    x => x.PartNumber == mswPartNumber);

            DataTable dt = new DataTable();
            dt.Columns.Add("PasswordMsb");
            dt.Columns.Add("PasswordLsb");

            if (flashPasswords.Any())
            {
                // The read bytes fill PasswordMsb and PasswordLsb.
                flashPasswords.ToList().ForEach(x => dt.Rows.Add(
                    x.PWReadHighByte,
                    x.PWReadLowByte
                ));
            }

            return dt;
        }

        public static DataTable GetRamPasswordDataTable(string mswPartNumber, Tea2PlusData tea2PlusData)
        {
            // Matched on part number only, like the flash table.
            var ramPasswords = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.Tea2DatabaseAll.DatabaseMetadata.RamPasswords.Where(
                    x => x.PartNumber == mswPartNumber);
            
            DataTable dt = new DataTable();
            dt.Columns.Add("PasswordMsb");
            dt.Columns.Add("PasswordLsb");

            if (ramPasswords.Any())
            {
                // The columns have the same names as in the flash table, but here they are filled
                // from the read-write bytes, so callers must know which table they hold.
                ramPasswords.ToList().ForEach(x => dt.Rows.Add(
                    x.PWReadWriteHighByte,
                    x.PWReadWriteLowByte
                ));
            }
           
            return dt;
        }


        /// <summary>
        /// langId is not passed to the lookup. On any return code other than SUCCESS the result is
        /// null, so callers must check for null.
        /// </summary>
        public static string GetPidCaption(short pidNumber, int langId, Tea2PlusData tea2PlusData)
        {
            var pidCaption = new StringBuilder("");
            var result = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.DBGetPIDCaption(pidNumber, pidCaption);
            if (result == APCIDBReturnCodes.SUCCESS)
            {
                return pidCaption.ToString();
            }

            return null;
        }

        public static string GetPpidCaption(short ppidNumber, int langId, Tea2PlusData tea2PlusData)
        {
            // The same pattern as GetPidCaption: the lookup fills the builder, which is read only
            // on SUCCESS.
            var ppidCaption = new StringBuilder("");
            var result = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.DBGetPPIDCaption(ppidNumber, ppidCaption);
            if (result == APCIDBReturnCodes.SUCCESS)
            {
                return ppidCaption.ToString();
            }

            return null;
        }

        public static string GetFmiCaption(string fmi, int langId, Tea2PlusData tea2PlusData)
        {
            var fmiCaption = new StringBuilder();
            // fmi must be decimal digits from 0 to 255. byte.Parse throws on null, on text that is
            // not a number and on values above 255, for example "300", and it does so before any
            // lookup runs.
            var result = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.DBGetFMICaption(byte.Parse(fmi), fmiCaption);
            if (result == APCIDBReturnCodes.SUCCESS)
            {
                return fmiCaption.ToString();
            }

            return null;
        }

        public static string GetPsidFmiCaption(byte mid, uint psid, uint fmi, int langId, Tea2PlusData tea2PlusData)
        {
            var fmiCaption = new StringBuilder();
            // The call fills two builders, but only the caption one is read; the error-mode text
            // is discarded.
            var dummyErrorMode = new StringBuilder();
            // The casts cut the values without a range check: in the default unchecked context a
            // psid of 40000 becomes 40000 - 65536 = -25536, and an fmi of 300 becomes 300 - 256 =
            // 44.
            var result = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.DBGetPSIDFMICaption(mid, (short)psid, (byte)fmi,
                dummyErrorMode, fmiCaption);
            if (result == APCIDBReturnCodes.SUCCESS)
            {
                return fmiCaption.ToString();
            }

            return null;
        }


        public static string GetPsidCaption(byte mid, uint psid, int langId, Tea2PlusData tea2PlusData)
        {
            var psidCaption = new StringBuilder("");
            // The cast to short wraps any psid above 32767 to a negative number instead of
            // failing.
            var result = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.DBGetPSIDCaption(mid, (short)psid, psidCaption);

            if (result == APCIDBReturnCodes.SUCCESS)
            {
                return psidCaption.ToString();
            }

            return null;
        }


        public static string GetSidCaption(byte mid, uint sid, int langId, Tea2PlusData tea2PlusData)
        {
            var sidCaption = new StringBuilder("");
            // The same short cast as GetPsidCaption, so a sid above 32767 is looked up as a
            // negative number.
            var result = tea2PlusData.GetTEACoreContext().Tea2ApciDataContext.DBGetSIDCaption(mid, (short)sid, sidCaption);

            if (result == APCIDBReturnCodes.SUCCESS)
            {
                return sidCaption.ToString();
            }

            return null;
        }
    }
}
