/*
 * Wraps an APCIDB database context behind many data-source interfaces, turning its return-code
 * calls into lists, dictionaries and exceptions. Most lookups follow one of three patterns. The
 * first is a single call that fills a StringBuilder buffer. The second is a first/next cursor
 * whose first call reports a row count and whose later calls walk the remaining rows. The third is
 * a request/filter handle pair that is created, configured, executed, stepped through with
 * MoveNext and deleted in a finally block. Batch caption methods collect per-item failures into an
 * error list instead of throwing, while parameter, enum, group and unit lookups throw
 * ApcidbException through CheckReturncode. The mutable state shared across calls is the context
 * itself, the cached language code and a lock used during unit enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.Architecture;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Utilities;
using ParameterFilter = Torronix.ApciPlus.Tea2.ParameterFilter;

namespace Torronix.ApciPlus.Data;

using System.Text;
using Architecture.ValueRecord;
using IParameterDataSource = Torronix.ApciPlus.Tea2.DataSource.IParameterDataSource;
using Architecture.Commands.ParameterRequest;
using Error;
using Checking;

/// <summary>
/// Every interface here is served by the same context, and methods call it directly without caching
/// results, so captions come back in whatever language was last set through the Language setter or
/// the public constructor.
/// </summary>
public class Tea2Data : IParameterDataSource, Architecture.IDataSource, IDisposable, IPartnumberCaptionDataSource, IMidCaptionDataSource, IPidDataSource, IPpidDataSource, ISidDataSource, IPsidDataSource, IFmiCaptionDataSource, Architecture.ILanguageData, IUnitConversionDataSource, ITestDataSource, ISignalSourceProvider
{
    /// <summary>
    /// Settable, so every method uses whichever context is assigned at the moment it is called; all
    /// database access goes through it.
    /// </summary>
    internal Tea2ApciDataContext Tea2ApciDataContext { get; set; }

    /// <summary>
    /// Code that SetDefaultLanguage passes to the Language setter.
    /// </summary>
    internal const string DefaultLanguageCodeConstant = "en-US";
    /// <summary>
    /// Cached code returned by the Language getter; the public constructor sets the database to
    /// this same code, and the setter replaces it only after the database accepts a new one.
    /// </summary>
    private string currentLang = "en-GB";
    /// <summary>
    /// Taken only by GetUnitRowsByQuantity, so that the first call and the following next calls of
    /// one unit enumeration are not interleaved with another thread's unit enumeration through this
    /// instance.
    /// </summary>
    private readonly Lock syncObject = new Lock();

    /// <summary>
    /// Wraps an already opened context; unlike the public constructor, it does not set a database
    /// language.
    /// </summary>
    internal Tea2Data(Tea2ApciDataContext tea2ApciDataContext)
    {
        Tea2ApciDataContext = tea2ApciDataContext;
    }

    public Tea2PlusData GetTea2PlusData()
    {
        return Tea2ApciDataContext.TEACoreContext.Tea2PlusData;
    }

    /// <summary>
    /// Opens the database at databasePath under dbKey; a null context means the open failed, and
    /// that is turned into an ApcidbException, so construction never completes with a null context.
    /// </summary>
    public Tea2Data(string databasePath, string dbKey = "Default")
    {
        Tea2ApciDataContext = Tea2PlusData.OpenTea2Data(databasePath, dbKey);
        if (Tea2ApciDataContext == null)
        {
            throw new ApcidbException("Can't Open APCIDB database", 3);
        }

        // Sets the database to the same language code that currentLang starts with, so the
        // Language getter and the database agree from the start.
        Tea2ApciDataContext.DBSetLanguage("en-GB", false);
    }

    /// <summary>
    /// Builds a one-line summary; an unsuccessful date lookup does not throw but appends the
    /// return-code name in place of a date.
    /// </summary>
    public string GetDescription()
    {
        StringBuilder stringBuilder = new StringBuilder("APCIDB Database through Tea2ApciDataContext Last Update: ");
        double lastUpdateDate = 0;
        // The date arrives as an OLE Automation double, which DateTime.FromOADate converts; the
        // fractional part carries the time of day, so a value ending in .5 is noon.
        APCIDBReturnCodes returnCode = Tea2ApciDataContext.DBGetLastUpdateDate(ref lastUpdateDate);
        if (returnCode == APCIDBReturnCodes.SUCCESS)
        {
            stringBuilder.Append(DateTime.FromOADate(lastUpdateDate));
        }
        else
        {
            stringBuilder.Append("Error from DBGetLastUpdateDate. ret= ");
            stringBuilder.Append(returnCode.ToString());
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Same lookup as GetDescription, but any failure code maps to null instead of text.
    /// </summary>
    public DateTime? GetLastUpdateDate()
    {
        double lastUpdateDate = 0;
        APCIDBReturnCodes returnCode = Tea2ApciDataContext.DBGetLastUpdateDate(ref lastUpdateDate);
        if (returnCode == APCIDBReturnCodes.SUCCESS)
        {
            return DateTime.FromOADate(lastUpdateDate);
        }

        return null;
    }

    /// <summary>
    /// Hands the conversion to the database and passes both outputs through as the call sets them;
    /// any non-success code is logged and thrown, so outValue is only meaningful when the method
    /// returns normally.
    /// </summary>
    public void ConvertToUnit(double value, byte quantityCode, byte unitCode, byte unitToCode, out double outValue, out short deltaNumberOfDecimals)
    {
        // Out parameters must be assigned before they can be passed by ref, hence the zero
        // defaults.
        outValue = 0.0;
        deltaNumberOfDecimals = 0;
        APCIDBReturnCodes returnCode = Tea2ApciDataContext.DBConvertNumericDataToUnit(value, quantityCode, unitCode, unitToCode, ref outValue, ref deltaNumberOfDecimals);
        if (returnCode != APCIDBReturnCodes.SUCCESS)
        {
            throw log.Error(new ApcidbException("Error trying to convert data between units", (byte)returnCode, ApciDbFunctions.DbConvertNumericDataToUnit));
        }
    }

    /// <summary>
    /// One row of the per-quantity unit cursor; the values are filled by ref from the database
    /// calls, which is why these are fields and not properties.
    /// </summary>
    private class UnitRow
    {
        internal byte unitCode;
        internal byte unitGroup;
        internal byte defaultUnit;
        internal byte visible;
    }

    /// <summary>
    /// Reads every unit row for one quantity code through the first/next cursor. The first call
    /// returns the row count, and the loop fetches count-1 more rows, so a count of 3 means the
    /// first row plus two next calls. A quantity with no units yields an empty list; any other
    /// failure, including one in a next call, is logged and thrown, and the rows read so far are
    /// discarded.
    /// </summary>
    private List<UnitRow> GetUnitRowsByQuantity(byte quantityCode)
    {
        // Held for the whole enumeration and released when the scope is disposed at method exit,
        // including when an exception is thrown.
        using var scope = syncObject.EnterScope();
        List<UnitRow> list = new List<UnitRow>();
        int unitsCount = 0;
        // Each row gets its own UnitRow instance, because the list keeps references and a reused
        // object would make every entry identical.
        UnitRow unit = new UnitRow();
        APCIDBReturnCodes returnCode = Tea2ApciDataContext.DBGetFirstUnitCodeForQuantityCode(quantityCode, ref unit.unitCode, ref unit.unitGroup, ref unit.defaultUnit, ref unit.visible, ref unitsCount);
        // Tested before the general failure check, because a quantity without units is not an
        // error here.
        if (returnCode == APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
        {
            return list;
        }

        if (returnCode != APCIDBReturnCodes.SUCCESS)
        {
            throw log.Error(new ApcidbException("", (byte)returnCode, ApciDbFunctions.DbGetFirstUnitCodeForQuantityCode));
        }

        list.Add(unit);
        // Starts at 1 because the first row came from the first call; a reported count of 0 or 1
        // makes no next calls.
        for (int i = 1; i < unitsCount; i++)
        {
            unit = new UnitRow();
            returnCode = Tea2ApciDataContext.DBGetNextUnitCodeForQuantityCode(ref unit.unitCode, ref unit.unitGroup, ref unit.defaultUnit, ref unit.visible);
            if (returnCode != APCIDBReturnCodes.SUCCESS)
            {
                throw log.Error(new ApcidbException("", (byte)returnCode, ApciDbFunctions.DbGetNextUnitCodeForQuantityCode));
            }

            list.Add(unit);
        }

        return list;
    }

    /// <summary>
    /// Tries every possible quantity code and concatenates their units. Any quantity whose lookup
    /// throws, including a caption failure inside GetUnit, is skipped, so the result holds only the
    /// quantities that completed.
    /// </summary>
    public List<Unit> GetAllUnits()
    {
        var unitList = new List<Unit>();
        // The counter is an int so that the loop can end; a byte counter would wrap from 255 back
        // to 0 and never exceed byte.MaxValue.
        for (int quantityCode = 0; quantityCode <= byte.MaxValue; quantityCode++)
        {
            try
            {
                var byteQuantityCode = (byte)quantityCode;
                var units = GetUnitsForPhysicalDimension(byteQuantityCode);
                if (units != null)
                {
                    unitList.AddRange(units);
                }
            }
            catch { }
        }
        return unitList;
    }

    /// <summary>
    /// Returns the units that share the unit group of unitCode within quantityCode, with the
    /// group's default unit first. Example: given rows (1, group 2, default 3), (3, group 2,
    /// default 3), (4, group 2, default 3) and (5, group 7), asking for unit 1 selects group 2 with
    /// default 3. The loop collects 1 and 4 in row order, then 3 is inserted at the front, giving
    /// 3, 1, 4. The requested unit itself is included.
    /// </summary>
    public List<Unit> GetAlternativeUnitsByMeasurementSystem(byte unitCode, byte quantityCode, string measurementLocaleCode)
    {
        try
        {
            // The measurement locale is switched only for this lookup and set back to "None" in
            // finally, so it does not carry over into later calls even when a lookup throws.
            Tea2ApciDataContext.DBSetMeasurementLocale(measurementLocaleCode);
            List<UnitRow> unitRows = GetUnitRowsByQuantity(quantityCode);
            // If unitCode matches no row, both values stay 0 and the groups are matched against 0;
            // if several rows match, the last match wins.
            byte unitGroup = 0;
            byte defaultUnit = 0;
            foreach (UnitRow u in unitRows)
            {
                if (u.unitCode == unitCode)
                {
                    unitGroup = u.unitGroup;
                    defaultUnit = u.defaultUnit;
                }
            }

            List<Unit> res = new List<Unit>();
            UnitRow defaultUnitRow = null;
            foreach (UnitRow u in unitRows)
            {
                if (u.unitGroup == unitGroup)
                {
                    if (u.unitCode == defaultUnit)
                    {
                        defaultUnitRow = u;
                    }
                    else
                    {
                        res.Add(GetUnit(u.unitCode, quantityCode));
                    }
                }
            }

            // Inserted after the loop so that the default lands at index 0 wherever its row
            // appears.
            if (defaultUnitRow != null)
            {
                res.Insert(0, GetUnit(defaultUnitRow.unitCode, quantityCode));
            }

            return res;
        }
        finally
        {
            Tea2ApciDataContext.DBSetMeasurementLocale("None");
        }
    }

    /// <summary>
    /// Lists every unit of the quantity in cursor order; each row costs two more caption calls in
    /// GetUnit, and one failed caption throws and loses the whole list.
    /// </summary>
    public List<Unit> GetUnitsForPhysicalDimension(byte quantityCode)
    {
        List<Unit> unitList = new List<Unit>();
        List<UnitRow> unitRows = GetUnitRowsByQuantity(quantityCode);
        foreach (UnitRow u in unitRows)
        {
            unitList.Add(GetUnit(u.unitCode, quantityCode));
        }

        return unitList;
    }

    /// <summary>
    /// Looks up each FMI separately; failures do not stop the loop but go into the error list
    /// alongside the successful captions. A repeated value in fmis makes Dictionary.Add throw
    /// ArgumentException on its second successful lookup.
    /// </summary>
    public FmiCaptionResults GetFmiCaptions(params byte[] fmis)
    {
        Check.NotNull.Require(log, fmis, "fmis");
        var errors = new List<Exception>();
        var captions = new Dictionary<byte, string>();
        foreach (var fmi in fmis)
        {
            // A fresh buffer for each item, so one caption cannot carry text over from the
            // previous one.
            var caption = new StringBuilder(101);
            var retcode = Tea2ApciDataContext.DBGetFMICaption(fmi, caption);
            if (retcode == APCIDBReturnCodes.SUCCESS)
            {
                captions.Add(fmi, caption.ToString());
            }
            else
            {
                errors.Add(new ApcidbException($"Error trying to get caption for FMI: {fmi}", (byte)retcode));
            }
        }

        return new FmiCaptionResults(errors, captions);
    }

    /// <summary>
    /// Same collect-errors pattern as GetFmiCaptions, keyed by PID number; one failing PID does not
    /// keep the others from being returned.
    /// </summary>
    public PidCaptionResults GetPidCaptions(params short[] pidNumbers)
    {
        Check.NotNull.Require(log, pidNumbers, "pidNumbers");
        var errors = new List<Exception>();
        var captions = new Dictionary<short, string>();
        foreach (var pidNumber in pidNumbers)
        {
            var caption = new StringBuilder(51);
            var retcode = Tea2ApciDataContext.DBGetPIDCaption(pidNumber, caption);
            if (retcode == APCIDBReturnCodes.SUCCESS)
            {
                captions.Add(pidNumber, caption.ToString());
            }
            else
            {
                errors.Add(new ApcidbException($"Error getting caption for PID: {pidNumber}", (byte)retcode));
            }
        }

        return new PidCaptionResults(errors, captions);
    }

    /// <summary>
    /// Mirrors GetPidCaptions for PPID numbers, using the PPID caption lookup.
    /// </summary>
    public PpidCaptionResults GetPpidCaptions(params short[] ppidNumbers)
    {
        Check.NotNull.Require(log, ppidNumbers, "ppidNumbers");
        var errors = new List<Exception>();
        var captions = new Dictionary<short, string>();
        foreach (var ppidNumber in ppidNumbers)
        {
            var caption = new StringBuilder(51);
            var retcode = Tea2ApciDataContext.DBGetPPIDCaption(ppidNumber, caption);
            if (retcode == APCIDBReturnCodes.SUCCESS)
            {
                captions.Add(ppidNumber, caption.ToString());
            }
            else
            {
                errors.Add(new ApcidbException($"Error getting caption for PPID: {ppidNumber}", (byte)retcode));
            }
        }

        return new PpidCaptionResults(errors, captions);
    }

    /// <summary>
    /// Looks up test data by the node's DS1 part number only; Mid appears only in the error text. A
    /// failure is logged and thrown.
    /// </summary>
    public TestInfo GetTestInfo(Tea2Node node)
    {
        var testInfoStruct = new TestInfo();
        var retval = Tea2ApciDataContext.DBTestGetTestInfo(node.Ds1Partnumber, out testInfoStruct);
        if (retval != APCIDBReturnCodes.SUCCESS)
        {
            throw log.Error(new ApcidbException($"Error trying to get TestInfo for Mid: {node.Mid}, Ds1PartNo: {node.Ds1Partnumber}", (byte)retval));
        }

        return testInfoStruct;
    }

    /// <summary>
    /// Disposes the signal source through IDisposable; a null SignalSource is skipped by the
    /// null-conditional call.
    /// </summary>
    public void Dispose()
    {
        ((IDisposable)this.SignalSource)?.Dispose();
    }

    /// <summary>
    /// Shared by all instances; error paths call log.Error and throw the exception it returns, so
    /// logging and throwing happen in one expression.
    /// </summary>
    private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Tea2Data)));

    /// <summary>
    /// Looks up MID captions per (MID, product id) argument and collects failures, whose message is
    /// only the return-code name. Keys are the argument objects, so whether two arguments with
    /// equal values collide depends on the equality of MidProductIdCaptionArgument.
    /// </summary>
    public IMidCaptionResults GetMidCaptions(IList<MidProductIdCaptionArgument> midlist)
    {
        // One buffer serves the whole loop; ToString produces a new string from its current text
        // for each stored caption.
        var caption = new StringBuilder(51);
        var errors = new List<Exception>();
        var captions = new Dictionary<MidProductIdCaptionArgument, string>();

        foreach (var mid in midlist)
        {
            var retcode = Tea2ApciDataContext.DBGetMIDCaption(mid.MidNumber, mid.ProductId, caption);
            if (retcode == APCIDBReturnCodes.SUCCESS)
            {
                captions.Add(mid, caption.ToString());
            }
            else
            {
                string error = retcode.ToString();
                errors.Add(new ApcidbException(error, (byte)retcode));
            }
        }

        return new MidCaptionResults(errors, captions);
    }

    /// <summary>
    /// Adapts the base caption results to IMidCaptionResults; Captions returns the base class's
    /// captions field directly.
    /// </summary>
    private class MidCaptionResults : CaptionResultsBase<MidProductIdCaptionArgument, string>,
        IMidCaptionResults
    {
        public MidCaptionResults(List<Exception> errors, Dictionary<MidProductIdCaptionArgument, string> captions) : base(errors, captions)
        {
        }

        public override IDictionary<MidProductIdCaptionArgument, string> Captions
        {
            get { return captions; }
        }
    }


    /// <summary>
    /// Part-number version of the collect-errors pattern, using one shared buffer; errors carry
    /// only the return-code name.
    /// </summary>
    public IPartCaptionResults GetPartCaptions(IList<string> partnumbers)
    {
        var captions = new Dictionary<string, string>();
        var caption = new StringBuilder(51);
        var errors = new List<Exception>();

        foreach (var partnumber in partnumbers)
        {
            var retcode = Tea2ApciDataContext.DBGetPartNumberCaption(partnumber, caption);
            if (retcode == APCIDBReturnCodes.SUCCESS)
            {
                captions.Add(partnumber, caption.ToString());
            }
            else
            {
                string error = retcode.ToString();
                errors.Add(new ApcidbException(error, (byte)retcode));
            }
        }

        return new PartCaptionResults(errors, captions);
    }

    /// <summary>
    /// Has three outcomes: the caption on success, null when the database has no caption for the
    /// part, and an ApcidbException for any other code. Unlike most throws in this class, that
    /// exception is not logged.
    /// </summary>
    public string GetPartCaption(string partNumber)
    {
        var caption = new StringBuilder(51);
        var ret = Tea2ApciDataContext.DBGetPartNumberCaption(partNumber, caption);
        if (ret == APCIDBReturnCodes.SUCCESS)
        {
            return caption.ToString();
        }

        if (ret == APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
        {
            return null;
        }

        throw new ApcidbException("ApciDb error", (byte)ret, ApciDbFunctions.DbGetPartNumberCaption);
    }

    /// <summary>
    /// Holds the errors and captions of one GetPartCaptions call. Errors is a read-only view over
    /// the same list, so ClearErrors also empties any view obtained earlier.
    /// </summary>
    private class PartCaptionResults : IPartCaptionResults
    {
        private List<Exception> errors;
        private Dictionary<string, string> captions;

        public PartCaptionResults(List<Exception> errors, Dictionary<string, string> captions)
        {
            this.errors = errors;
            this.captions = captions;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<Exception> Errors
        {
            get { return errors.AsReadOnly(); }
        }

        public void ClearErrors()
        {
            errors.Clear();
        }

        public IDictionary<string, string> Captions
        {
            get { return captions; }
        }
    }

    /// <summary>
    /// Reading returns the cached code. Writing asks the database first and throws on failure, in
    /// which case currentLang keeps its previous value.
    /// </summary>
    public string Language
    {
        get { return currentLang; }
        set
        {
            APCIDBReturnCodes ret = Tea2ApciDataContext.DBSetLanguage(value, false);
            if (ret != APCIDBReturnCodes.SUCCESS)
            {
                throw new ApcidbException($"Trying to set Language: {value}", (byte)ret);
            }

            currentLang = value;
        }
    }

    /// <summary>
    /// Goes through the Language setter, so a refusal from the database throws exactly as a direct
    /// assignment would.
    /// </summary>
    public void SetDefaultLanguage()
    {
        this.Language = DefaultLanguageCodeConstant;
    }

    /// <summary>
    /// Enumerates language codes with the first/next cursor. If the first call fails for any
    /// reason, the list is empty. A failing next call is skipped without stopping the loop, so the
    /// result can be shorter than the reported count.
    /// </summary>
    public IEnumerable<string> GetSupportedLanguages()
    {
        List<string> languageCodes = new List<string>();
        // Reused for every code; each ToString takes a separate string before the next call
        // refills the buffer.
        StringBuilder languageCode = new StringBuilder(6);
        int numberOfAvailableLanguages = 0;
        byte systemDefaultLanguages = 0;
        APCIDBReturnCodes ret = Tea2ApciDataContext.DBGetFirstLanguage(1, ref numberOfAvailableLanguages, languageCode, ref systemDefaultLanguages);
        if (ret == APCIDBReturnCodes.SUCCESS)
        {
            languageCodes.Add(languageCode.ToString());
            for (int i = 1; i < numberOfAvailableLanguages; i++)
            {
                ret = Tea2ApciDataContext.DBGetNextLanguage(languageCode, ref systemDefaultLanguages);
                if (ret == APCIDBReturnCodes.SUCCESS)
                {
                    languageCodes.Add(languageCode.ToString());
                }
            }
        }

        return languageCodes;
    }

    /// <summary>
    /// A single SID lookup that logs and throws on failure, unlike GetSidCaptionsForMid, which
    /// collects errors.
    /// </summary>
    public string GetSidCaption(byte mid, short sid)
    {
        var caption = new StringBuilder(51);
        var returnvalue = Tea2ApciDataContext.DBGetSIDCaption(mid, sid, caption);

        if (returnvalue == APCIDBReturnCodes.SUCCESS)
        {
            return caption.ToString();
        }

        throw log.Error(new ApcidbException($"Error trying to get SID Caption for SID:{sid}", (byte)returnvalue));
    }

    /// <summary>
    /// Per-SID caption lookup within one MID, collecting failures instead of throwing.
    /// </summary>
    public SidCaptionResults GetSidCaptionsForMid(byte mid, params short[] sidNumbers)
    {
        Check.NotNull.Require(log, sidNumbers, "sidNumbers");
        var errors = new List<Exception>();
        var captions = new Dictionary<short, string>();
        foreach (var sidNumber in sidNumbers)
        {
            var caption = new StringBuilder(51);
            var retcode = Tea2ApciDataContext.DBGetSIDCaption(mid, sidNumber, caption);

            if (retcode == APCIDBReturnCodes.SUCCESS)
            {
                captions.Add(sidNumber, caption.ToString());
            }
            else
            {
                errors.Add(new ApcidbException($"Error trying to get SID Caption for SID:{sidNumber}", (byte)retcode));
            }
        }

        return new SidCaptionResults(errors, captions);
    }

    /// <summary>
    /// PSID counterpart of GetSidCaptionsForMid.
    /// </summary>
    public PsidCaptionResults GetPsidCaptionsForMid(byte Mid, params short[] psidNumbers)
    {
        Check.NotNull.Require(log, psidNumbers, "psidNumbers");
        var errors = new List<Exception>();
        var captions = new Dictionary<short, string>();
        foreach (var psidNumber in psidNumbers)
        {
            var caption = new StringBuilder(51);
            var retcode = Tea2ApciDataContext.DBGetPSIDCaption(Mid, psidNumber, caption);

            if (retcode == APCIDBReturnCodes.SUCCESS)
            {
                captions.Add(psidNumber, caption.ToString());
            }
            else
            {
                errors.Add(new ApcidbException($"Error trying to get PSID Caption for PSID:{psidNumber}", (byte)retcode));
            }
        }

        return new PsidCaptionResults(errors, captions);
    }

    /// <summary>
    /// Fetches the PSID caption and the FMI caption in one call per tuple and stores them together.
    /// A failure drops both captions of that tuple and records a single error.
    /// </summary>
    public PsidFmiCaptionsResult GetPsidFmiCaptions(byte Mid, params PsidFmiTuple[] psidFmi)
    {
        Check.NotNull.Require(log, psidFmi, "psidFmi");
        var errors = new List<Exception>();
        var captions = new Dictionary<PsidFmiTuple, PsidFmiCaption>();
        foreach (var tuple in psidFmi)
        {
            var psidCaption = new StringBuilder(51);
            var fmiCaption = new StringBuilder(101);
            var retcode = Tea2ApciDataContext.DBGetPSIDFMICaption(Mid, tuple.PSID, tuple.FMI, psidCaption, fmiCaption);

            if (retcode == APCIDBReturnCodes.SUCCESS)
            {
                captions.Add(tuple, new PsidFmiCaption(psidCaption.ToString(), fmiCaption.ToString()));
            }
            else
            {
                errors.Add(new ApcidbException($"Error trying to get PSIDFMI Caption for PSID:{tuple.PSID} FMI:{tuple.FMI}", (byte)retcode));
            }
        }

        return new PsidFmiCaptionsResult(errors, captions);
    }

    /// <summary>
    /// Lists the parameter codes for a MID, software part number, level and group through the
    /// first/next cursor. No data gives an empty list, other first-call failures throw, and failing
    /// next calls are skipped.
    /// </summary>
    public List<string> GetParameterCodes(byte mid, string msw, byte level, int groupCode)
    {
        List<string> parameterCodes = new List<string>();
        int numberOfParameterCodes = 0;
        StringBuilder parameterCode = new StringBuilder(5);
        APCIDBReturnCodes ret = Tea2ApciDataContext.DBGetFirstParameterCode(mid, msw, level, groupCode, parameterCode, ref numberOfParameterCodes);
        if (ret == APCIDBReturnCodes.SUCCESS)
        {
            // A successful first call can still report zero codes, in which case nothing from the
            // buffer is added.
            if (numberOfParameterCodes > 0)
            {
                parameterCodes.Add(parameterCode.ToString());
            }

            for (int i = 1; i < numberOfParameterCodes; i++)
            {
                // A new buffer for each code, so each stored entry is independent of the next
                // call.
                parameterCode = new StringBuilder(5);
                ret = Tea2ApciDataContext.DBGetNextParameterCode(parameterCode);
                if (ret == APCIDBReturnCodes.SUCCESS)
                {
                    parameterCodes.Add(parameterCode.ToString());
                }
            }
        }
        else if (ret != APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
        {
            throw new ApcidbException($"Error trying to get parameter codes for MID:{mid}, MSW:{msw}, Level:{level}, GroupCode:{groupCode}", (byte)ret);
        }

        return parameterCodes;
    }

    /// <summary>
    /// Handles only a single-expression filter that wraps a Tea2 ParameterFilter. It queries each
    /// MID/MSW pair with level 0 and group 0, then merges the codes; any other expression shape
    /// throws FilterNotSupportedException.
    /// </summary>
    public List<string> GetParameterCodes(FilterExpression<IParameterFilter> filter)
    {
        List<string> paramList = new List<string>();
        if (filter is SingleExpression<IParameterFilter> search && search.FilterObject is ParameterFilter f)
        {
            foreach (var mp in f.Msws)
            {
                // A null MSW is replaced by the "*ANY*" string, which other methods here also use
                // as their default.
                List<string> pList = GetParameterCodes(mp.Mid, mp.Msw ?? "*ANY*", 0, 0);
                paramList.AddRange(pList);
            }

            // A code returned for several pairs appears only once in the result.
            return paramList.Distinct().ToList();
        }

        throw new FilterNotSupportedException("Currently only Tea2.ParameterFilter is supported.");
    }

    /// <summary>
    /// Builds one presentation per code from separate caption and description calls. A missing
    /// caption or description is accepted and leaves the text as the call left the fresh buffer.
    /// Any other code throws and discards the presentations built so far.
    /// </summary>
    public List<Tea2ParameterPresentation> GetCaptionsAndDescriptions(List<string> parameterCodes)
    {
        List<Tea2ParameterPresentation> result = new List<Tea2ParameterPresentation>();
        foreach (string parameterCode in parameterCodes)
        {
            StringBuilder parameterCaption = new StringBuilder(51);
            StringBuilder parameterDescription = new StringBuilder(1001);
            APCIDBReturnCodes ret = Tea2ApciDataContext.DBGetParameterCaption(parameterCode, parameterCaption);
            if (ret != APCIDBReturnCodes.SUCCESS && ret != APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
            {
                throw new ApcidbException(
                    $"Error trying to get caption for parameter code : {parameterCode}", (byte)ret);
            }

            ret = Tea2ApciDataContext.DBGetParameterDescription(parameterCode, parameterDescription);
            if (ret != APCIDBReturnCodes.SUCCESS && ret != APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
            {
                throw new ApcidbException(
                    $"Error trying to get description for parameter code : {parameterCode}", (byte)ret);
            }

            Tea2ParameterPresentation tea2ParameterPresentation = new Tea2ParameterPresentation(
                parameterCaption.ToString(),
                parameterDescription.ToString(),
                parameterCode);
            result.Add(tea2ParameterPresentation);
        }

        return result;
    }

    /// <summary>
    /// Maps each enum number to its caption. A missing caption still adds the key with the buffer's
    /// text, so every input number appears unless an error throws. A repeated number makes
    /// Dictionary.Add throw.
    /// </summary>
    public Dictionary<int, string> GetEnumCaptions(params int[] enums)
    {
        Dictionary<int, string> captions = new Dictionary<int, string>();
        foreach (int enumNo in enums)
        {
            StringBuilder enumCaption = new StringBuilder(51);
            APCIDBReturnCodes ret = Tea2ApciDataContext.DBGetEnumCaption(enumNo, enumCaption);
            if (ret != APCIDBReturnCodes.SUCCESS && ret != APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
            {
                throw new ApcidbException($"Error trying to get caption for enum : {enumNo}", (byte)ret);
            }

            captions.Add(enumNo, enumCaption.ToString());
        }

        return captions;
    }

    /// <summary>
    /// Captions for several values of one enum; the byte value codes widen to int keys.
    /// </summary>
    public Dictionary<int, string> GetEnumValueCaptions(List<byte> enumValueCodess, int enumNo)
    {
        Dictionary<int, string> captions = new Dictionary<int, string>();
        foreach (byte enumValueCode in enumValueCodess)
        {
            StringBuilder enumCaption = new StringBuilder(51);
            APCIDBReturnCodes ret = Tea2ApciDataContext.DBGetEnumValueCaption(enumNo, enumValueCode, enumCaption);
            if (ret != APCIDBReturnCodes.SUCCESS && ret != APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
            {
                throw new ApcidbException($"Error trying to get caption for enum value : {enumValueCode}", (byte)ret);
            }

            captions.Add(enumValueCode, enumCaption.ToString());
        }

        return captions;
    }

    /// <summary>
    /// Treats a missing caption the same as success and returns the buffer's text; any other code
    /// throws.
    /// </summary>
    public string GetEnumValueCaption(byte enumValueCode, int enumCode)
    {
        StringBuilder enumCaption = new StringBuilder(51);
        var ret = Tea2ApciDataContext.DBGetEnumValueCaption(enumCode, enumValueCode, enumCaption);
        switch (ret)
        {
            case APCIDBReturnCodes.SUCCESS:
            case APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE:
                return enumCaption.ToString();
            default:
                throw new ApcidbException($"Error trying to get caption for enum value : {enumValueCode}", (byte)ret);
        }
    }

    /// <summary>
    /// Reads an enum's value table into row-to-value pairs through the first/next cursor; no data
    /// gives an empty dictionary.
    /// </summary>
    public Dictionary<byte, double> GetEnumValues(int enumCode)
    {
        Dictionary<byte, double> enumDictionary = new Dictionary<byte, double>();
        byte enumRow = 0;
        double enumValue = 0;
        int enumOut = 0;
        APCIDBReturnCodes ret = Tea2ApciDataContext.DBGetFirstEnumValue(enumCode, ref enumRow, ref enumValue, ref enumOut);
        if (ret == APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
        {
            return enumDictionary; // Return an empty one
        }

        CheckReturncode(ret, ApciDbFunctions.DbGetFirstEnumValue);
        enumDictionary.Add(enumRow, enumValue);
        // enumOut holds the total count and the first row is already stored, so pre-decrementing
        // runs count-1 next calls. For a count of 3 the test sees 2 and then 1, making two
        // fetches, and stops at 0. A count of 0 or 1 makes no next call.
        while (--enumOut > 0)
        {
            ret = Tea2ApciDataContext.DBGetNextEnumValue(ref enumRow, ref enumValue);
            CheckReturncode(ret, ApciDbFunctions.DbGetNextEnumValue);
            enumDictionary.Add(enumRow, enumValue);
        }

        return enumDictionary;
    }

    /// <summary>
    /// Single-parameter property lookup. The code is upper-cased before the call, and any
    /// non-success code, including no data, throws.
    /// </summary>
    public ParameterStruct GetParameterProperties(string parameterCode, byte mid, string partNumber, string ds1PartNumber)
    {
        ParameterStruct parameterStruct = new ParameterStruct();
        APCIDBReturnCodes ret = Tea2ApciDataContext.DBGetParameterProperties(parameterCode.ToUpper(), mid, partNumber, ds1PartNumber, out parameterStruct);
        if (ret != APCIDBReturnCodes.SUCCESS)
        {
            throw new ApcidbException(
                $"Error trying to get parameter properties for parameter code : {parameterCode}, mid : {mid}, part number : {partNumber}, ds1 part number : {ds1PartNumber}",
                (byte)ret);
        }

        return parameterStruct;
    }

    /// <summary>
    /// Wraps the single level and filter ids in one-element lists for the list overload. Zero
    /// values then drop out, because that overload skips entries that are not greater than zero, so
    /// passing 0 adds no level or filter-id constraint.
    /// </summary>
    public ParameterPropertiesData GetParameterPropertiesData(SearchProperties searchProperties, byte mid, string mswPartnumber, string ds1Partnumber,
        byte level, int group, int inclusiveFilterId, int exclusiveFilterId, int productId)
    {
        return GetParameterPropertiesData(searchProperties, mid, mswPartnumber, ds1Partnumber,
            new List<byte>() { level }, group, new List<int>() { inclusiveFilterId }, new List<int>() { exclusiveFilterId }, productId);
    }

    /// <summary>
    /// Runs one request/filter query for a MID and returns its rows keyed by parameter code under
    /// that MID, which is the result's only key. The parameter code is always requested; caption,
    /// description and MSW properties are added only when flagged. Levels, filter ids, product id
    /// and group are added to the filter only when greater than zero. Both handles are deleted in
    /// finally, whether the query succeeds or throws.
    /// </summary>
    public ParameterPropertiesData GetParameterPropertiesData(SearchProperties searchProperties, byte mid, string mswPartnumber, string ds1Partnumber,
        List<byte> levels, int group, List<int> inclusiveFilterIds, List<int> exclusiveFilterIds, int productId)
    {
        int parameterRequestHandle = 0;
        int parameterFilterHandle = 1;
        var result = new ParameterPropertiesData();
        try
        {
            // Added before any database call, so the MID key exists even when the query returns no
            // rows.
            result.ParameterProperties.Add(mid, new Dictionary<string, ParameterData>());
            APCIDBReturnCodes ret = Tea2ApciDataContext.DBRequest_Create(ref parameterRequestHandle);

            CheckReturncode(ret, ApciDbFunctions.DbRequestCreate);

            ret = Tea2ApciDataContext.DBFilter_Create(ref parameterFilterHandle);
            CheckReturncode(ret, ApciDbFunctions.DbFilterCreate);

            ret = Tea2ApciDataContext.DBRequest_AddParameterCode(parameterRequestHandle);
            CheckReturncode(ret, ApciDbFunctions.DbRequestAddParameterCode);

            // Each requested flag adds a column to the request here and, further down, a matching
            // read for every row.
            if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.Captions))
            {
                ret = Tea2ApciDataContext.DBRequest_AddParameterCaption(parameterRequestHandle);
                CheckReturncode(ret, ApciDbFunctions.DbRequestAddParameterCaption);
            }
            
            if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.Descriptions))
            {
                ret = Tea2ApciDataContext.DBRequest_AddParameterDescription(parameterRequestHandle);
                CheckReturncode(ret, ApciDbFunctions.DbRequestAddParameterDescription);
            }

            if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.MswProperties))
            {
                ret = Tea2ApciDataContext.DBRequest_AddParameterProperties(parameterRequestHandle);
                CheckReturncode(ret, ApciDbFunctions.DbRequestAddParameterProperties);
            }

            ret = Tea2ApciDataContext.DBFilter_SetMID(parameterFilterHandle, mid);

            CheckReturncode(ret, ApciDbFunctions.DbFilterSetMid);

            if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.MswProperties))
            {
                // With MSW properties requested, the software and DS1 part numbers are set only as
                // a pair; if either is null, neither is set.
                if (mswPartnumber != null && ds1Partnumber != null)
                {
                    ret = Tea2ApciDataContext.DBFilter_SetSWPartNumber(parameterFilterHandle, mswPartnumber);
                    CheckReturncode(ret, ApciDbFunctions.DbFilterSetSwPartNumber );

                    ret = Tea2ApciDataContext.DBFilter_SetDS1PartNumber(parameterFilterHandle, ds1Partnumber);
                    CheckReturncode(ret, ApciDbFunctions.DbFilterSetDs1PartNumber );
                }
            }
            else if (mswPartnumber != null)
            {
                // Without MSW properties, only the software part number filters the query, and
                // ds1Partnumber is ignored.
                ret = Tea2ApciDataContext.DBFilter_SetSWPartNumber(parameterFilterHandle, mswPartnumber);
                CheckReturncode(ret, ApciDbFunctions.DbFilterSetSwPartNumber);
            }

            foreach (byte level in levels)
            {
                if (level > 0)
                {
                    ret = Tea2ApciDataContext.DBFilter_AddLevel(parameterFilterHandle, level);
                    CheckReturncode(ret, ApciDbFunctions.DbFilterAddLevel );
                }
            }

            foreach (int inclusiveFilterId in inclusiveFilterIds)
            {
                if (inclusiveFilterId > 0)
                {
                    // Inclusive ids pass 0 as the third argument and exclusive ids pass 1; apart
                    // from that, the two loops are the same.
                    ret = Tea2ApciDataContext.DBFilter_AddFilterId(parameterFilterHandle, inclusiveFilterId, 0);
                    CheckReturncode(ret, ApciDbFunctions.DbFilterAddLevel);
                }
            }

            foreach (int exclusiveFilterId in exclusiveFilterIds)
            {
                if (exclusiveFilterId > 0)
                {
                    ret = Tea2ApciDataContext.DBFilter_AddFilterId(parameterFilterHandle, exclusiveFilterId, 1);
                    CheckReturncode(ret, ApciDbFunctions.DbFilterAddLevel);
                }
            }

            if (productId > 0)
            {
                ret = Tea2ApciDataContext.DBFilter_SetProductId(parameterFilterHandle, productId);
                CheckReturncode(ret, ApciDbFunctions.DbFilterSetProductId);
            }

            if (group > 0)
            {
                ret = Tea2ApciDataContext.DBFilter_SetGroup(parameterFilterHandle, group);
                CheckReturncode(ret, ApciDbFunctions.DbFilterSetGroup );
            }

            int parameterOut = 0;
            // Execute combines both handles and writes the number of result rows into
            // parameterOut.
            ret = Tea2ApciDataContext.DBRequest_Execute(parameterRequestHandle, parameterFilterHandle, ref parameterOut);
            // A no-data result from Execute is accepted; the number of loop passes comes from
            // parameterOut as the call set it.
            if (ret != APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
            {
                CheckReturncode(ret, ApciDbFunctions.DbRequestExecute);
            }

            // Each pass reads from the request's current row. MoveNext is called between rows but
            // not after the last one, so the cursor advances parameterOut-1 times.
            for (int i = 0; i < parameterOut; i++)
            {
                StringBuilder sb = new StringBuilder(6);
                ret = Tea2ApciDataContext.DBRequest_GetParameterCode(parameterRequestHandle, sb);
                CheckReturncode(ret, ApciDbFunctions.DbGetParameterCaption);
                ParameterStruct parameterStruct = null;
                ParameterBinding parameterBinding = null;
                if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.MswProperties))
                {
                    parameterStruct = new ParameterStruct();
                    ret = Tea2ApciDataContext.DBRequest_GetParameterProperties(parameterRequestHandle, out parameterStruct);
                    CheckReturncode(ret, ApciDbFunctions.DbGetParameterProperties);
                    // The binding records which MID, MSW and DS1 the properties belong to, and is
                    // named by the row's code.
                    parameterBinding = new ParameterBinding(parameterStruct, new MidMswDst1Tuple(mid, mswPartnumber, ds1Partnumber), sb.ToString());
                }
                
                string caption = null;
                if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.Captions))
                {
                    var parameterCaption = new StringBuilder(51);
                    ret = Tea2ApciDataContext.DBRequest_GetParameterCaption(parameterRequestHandle, parameterCaption);
                    // A missing caption is accepted and yields the buffer's text; any other
                    // failure throws.
                    if (ret != APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
                    {
                        CheckReturncode(ret, ApciDbFunctions.DbGetParameterCaption);
                    }
                    caption = parameterCaption.ToString();
                }

                string description = null;
                int parameterDescriptionOut = 0;
                if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.Descriptions))
                {
                    StringBuilder parameterDescription = new StringBuilder(1001);
                    ret = Tea2ApciDataContext.DBRequest_GetParameterDescription(
                        parameterRequestHandle,
                        1001,
                        parameterDescription,
                        ref parameterDescriptionOut);
                    if (ret != APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
                    {
                        CheckReturncode(ret, ApciDbFunctions.DbGetParameterDescription);
                    }
                    description = parameterDescription.ToString();
                }

                var data = new ParameterData();
                data.Caption = caption;
                data.Description = description;
                data.ParameterBinding = parameterBinding;
                // Rows from this query are always marked as address parameters.
                data.ParameterType = ParameterType.AddressParameter;
                // Keys are the codes as the request returns them; a repeated code would make Add
                // throw ArgumentException.
                result.ParameterProperties[mid].Add(sb.ToString(), data);
                
                if (i + 1 < parameterOut)
                {
                    ret = Tea2ApciDataContext.DBRequest_MoveNext(parameterRequestHandle);
                }
            }
        }
        finally
        {
            // Runs even when a step above threw, so both handles are released after a failed
            // query.
            Tea2ApciDataContext.DBFilter_Delete(parameterFilterHandle);
            Tea2ApciDataContext.DBRequest_Delete(parameterRequestHandle);
        }
        
        return result;
    }

    /// <summary>
    /// Dispatches on the concrete filter type. A ParameterFilter with explicit codes looks each
    /// code up directly per MID/MSW/DS1 tuple; without codes, it runs the query overload per tuple.
    /// PidFilter and PpidFilter look up their ids per MID or per tuple. An empty id list or any
    /// other filter type gives an empty result. Result keys are MIDs, so two tuples with the same
    /// MID make Add throw.
    /// </summary>
    public ParameterPropertiesData GetParameterPropertiesData(SearchProperties properties, IParameterFilter filter)
    {
        ParameterPropertiesData result = new ParameterPropertiesData();
        
        if (filter is ParameterFilter parameterFilter)
        {
            if (parameterFilter.ParameterCodes.Count != 0)
            {
                // A null MSW or DS1 falls back to this string before the direct property lookup.
                string defaultMsw = "*ANY*";
                string defaultDst1 = "*ANY*";
                foreach (MidMswDst1Tuple mp in parameterFilter.Msws)
                {
                    var paramDict = new Dictionary<string, ParameterData>();
                    result.ParameterProperties.Add(mp.Mid, paramDict);
                    AddParameterDataToResult(properties, parameterFilter.ParameterCodes, mp.Mid, mp.Msw ?? defaultMsw, mp.Dst1 ?? defaultDst1, paramDict);
                }
            }
            else
            {
                foreach (MidMswDst1Tuple mp in parameterFilter.Msws)
                {
                    var resultPart = GetParameterPropertiesData(properties, mp.Mid, mp.Msw, mp.Dst1, parameterFilter.Levels, parameterFilter.Group ?? 0, parameterFilter.InclusiveFilterIds, parameterFilter.ExclusiveFilterIds, parameterFilter.ProductId ?? 0);
                    // Single is valid here because the query overload always adds exactly one key,
                    // the tuple's MID.
                    byte key = resultPart.ParameterProperties.Keys.Single();
                    var paramDict = resultPart.ParameterProperties[key];
                    result.ParameterProperties.Add(key, paramDict);
                }
            }
        }
        else if (filter is PidFilter pidFilter)
        {
            if (pidFilter.Pids.Count != 0)
            {
                foreach (byte mid in pidFilter.Mids)
                {
                    var paramDict = new Dictionary<string, ParameterData>();
                    result.ParameterProperties.Add(mid, paramDict);
                    AddPidDataToResult(properties, pidFilter.Pids, mid, paramDict);
                }
            }
        }
        else if (filter is PpidFilter ppidFilter)
        {
            if (ppidFilter.Ppids.Count != 0)
            {
                foreach (MidMswDst1Tuple mp in ppidFilter.Msws)
                {
                    var paramDict = new Dictionary<string, ParameterData>();
                    result.ParameterProperties.Add(mp.Mid, paramDict);
                    AddPpidDataToResult(properties, ppidFilter.Ppids, mp, paramDict);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Builds one entry per PID under a key of the form "PID {code}", so PID 100 becomes "PID 100".
    /// Captions and properties are fetched only when flagged, and any failure, including no data,
    /// throws. PID entries carry no description, and their binding holds only a MID.
    /// </summary>
    void AddPidDataToResult(SearchProperties searchProperties, IEnumerable<short> pidCodes, byte mid, Dictionary<string, ParameterData> resultDictionary)
    {
        foreach (var pidCode in pidCodes)
        {
            string caption = null;
            if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.Captions))
            {
                var pidCaption = new StringBuilder(51);
                var ret = Tea2ApciDataContext.DBGetPIDCaption(pidCode, pidCaption);
                CheckReturncode(ret, ApciDbFunctions.DbGetPidCaption);
                caption = pidCaption.ToString();
            }

            PIDStruct pidStruct = null;
            ParameterBinding parameterBinding = null;
            string signalName = $"PID {pidCode}";
            if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.MswProperties))
            {
                pidStruct = new PIDStruct();
                var ret = Tea2ApciDataContext.DBGetPIDProperties(pidCode, out pidStruct);
                CheckReturncode(ret, ApciDbFunctions.DbGetPidProperties);
                parameterBinding = new ParameterBinding(pidStruct, new MidMswDst1Tuple(mid), signalName);
            }

            resultDictionary.Add(
                signalName,
                new ParameterData
                {
                    Caption = caption,
                    ParameterBinding = parameterBinding,
                    ParameterType = ParameterType.Pid,
                });
        }
    }

    /// <summary>
    /// PPID counterpart of AddPidDataToResult, keyed "PPID {code}"; the properties are bound to the
    /// full tuple passed in.
    /// </summary>
    void AddPpidDataToResult(SearchProperties searchProperties, IEnumerable<short> ppidCodes, MidMswDst1Tuple msw, Dictionary<string, ParameterData> resultDictionary)
    {
        foreach (var ppidCode in ppidCodes)
        {
            string caption = null;
            if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.Captions))
            {
                var pidCaption = new StringBuilder(51);
                var ret = Tea2ApciDataContext.DBGetPPIDCaption(ppidCode, pidCaption);
                CheckReturncode(ret, ApciDbFunctions.DbGetPPidCaption);
                caption = pidCaption.ToString();
            }

            PPIDStruct ppidStruct = null;
            ParameterBinding parameterBinding = null;
            string signalName = $"PPID {ppidCode}";
            if (Flag.HasFlag((int)searchProperties, (int)SearchProperties.MswProperties))
            {
                ppidStruct = new PPIDStruct();
                var ret = Tea2ApciDataContext.DBGetPPIDProperties(ppidCode, out ppidStruct);
                CheckReturncode(ret, ApciDbFunctions.DbGetPPidProperties);
                parameterBinding = new ParameterBinding(ppidStruct, msw, signalName);
            }

            resultDictionary.Add(
                signalName,
                new ParameterData
                {
                    Caption = caption,
                    ParameterBinding = parameterBinding,
                    ParameterType = ParameterType.Ppid,
                });
        }
    }

    /// <summary>
    /// Lists a MID/MSW's groups with their captions through the first/next cursor. No groups gives
    /// an empty dictionary, a missing group caption becomes "n/a", and other failures throw.
    /// </summary>
    public Dictionary<int, string> GetParameterGroups(MidMswDst1Tuple midMswDst1Tuple)
    {
        Dictionary<int, string> parameterGroups = new Dictionary<int, string>();
        int parameterGroup = 0;
        int parameterGroupCount = 0;
        // A null MSW falls back to "*ANY*", as in GetParameterCodes.
        APCIDBReturnCodes ret = Tea2ApciDataContext.DBGetFirstGroup(midMswDst1Tuple.Mid, midMswDst1Tuple.Msw ?? "*ANY*", ref parameterGroup, ref parameterGroupCount);
        if (ret == APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
        {
            return parameterGroups;
        }

        CheckReturncode(ret, ApciDbFunctions.DbGetFirstGroup);
        StringBuilder parameterGroupCaption = new StringBuilder(51);
        ret = Tea2ApciDataContext.DBGetGroupCaption(parameterGroup, parameterGroupCaption);
        string caption;
        if (ret == APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
        {
            caption = "n/a";
        }
        else
        {
            CheckReturncode(ret, ApciDbFunctions.DbGetGroupCaption);
            caption = parameterGroupCaption.ToString();
        }
        parameterGroups.Add(parameterGroup, caption);
        // Counts from 1 because the first group was added above; the count comes from the first
        // call.
        for (int i = 1; i < parameterGroupCount; i++)
        {
            ret = Tea2ApciDataContext.DBGetNextGroup(ref parameterGroup);
            CheckReturncode(ret, ApciDbFunctions.DbGetNextGroup);
            ret = Tea2ApciDataContext.DBGetGroupCaption(parameterGroup, parameterGroupCaption);
            if (ret == APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
            {
                caption = "n/a";
            }
            else
            {
                CheckReturncode(ret, ApciDbFunctions.DbGetGroupCaption);
                caption = parameterGroupCaption.ToString();
            }
            parameterGroups.Add(parameterGroup, caption);
        }

        return parameterGroups;
    }

    /// <summary>
    /// Direct per-code lookup, used when the caller names the codes. Missing captions and
    /// descriptions become "n/a". When MSW properties are requested and the code has none, the code
    /// is skipped entirely, and any caption and description already fetched for it are discarded.
    /// </summary>
    void AddParameterDataToResult(SearchProperties properties, IEnumerable<string> pCodes, byte mid, string swPartNumber, string ds1PartNumber, Dictionary<string, ParameterData> resultDictionary)
    {
        foreach (string parameterCode in pCodes)
        {
            string caption = null;
            if (Flag.HasFlag((int)properties, (int)SearchProperties.Captions))
            {
                StringBuilder parameterCaption = new StringBuilder(51);
                APCIDBReturnCodes ret = Tea2ApciDataContext.DBGetParameterCaption(parameterCode, parameterCaption);
                if (ret == APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
                {
                    caption = "n/a";
                }
                else
                {
                    CheckReturncode(ret, ApciDbFunctions.DbGetParameterCaption);
                    caption = parameterCaption.ToString();
                }
            }

            string description = null;
            if (Flag.HasFlag((int)properties, (int)SearchProperties.Descriptions))
            {
                StringBuilder parameterDescription = new StringBuilder(1001);
                APCIDBReturnCodes ret = Tea2ApciDataContext.DBGetParameterDescription(parameterCode, parameterDescription);
                if (ret == APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
                {
                    description = "n/a";
                }
                else
                {
                    CheckReturncode(ret, ApciDbFunctions.DbGetParameterDescription);
                    description = parameterDescription.ToString();
                }
            }

            ParameterBinding parameterBinding = null;
            if (Flag.HasFlag((int)properties, (int)SearchProperties.MswProperties))
            {
                ParameterStruct parameterStruct = new ParameterStruct();
                var ret = Tea2ApciDataContext.DBGetParameterProperties(parameterCode.ToUpper(), mid, swPartNumber, ds1PartNumber, out parameterStruct);
                if (ret == APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
                {
                    continue;
                }

                CheckReturncode(ret, ApciDbFunctions.DbGetParameterProperties);
                parameterBinding = new ParameterBinding(parameterStruct, new MidMswDst1Tuple(mid, swPartNumber, ds1PartNumber), parameterCode);
            }

            // Keys are upper-cased to match the property lookup, so "ab12" is stored as "AB12",
            // and two codes that differ only in case make Add throw. The binding keeps the code as
            // given.
            resultDictionary.Add(
                parameterCode.ToUpper(),
                new ParameterData
                {
                    Caption = caption,
                    Description = description,
                    ParameterBinding = parameterBinding,
                    ParameterType = ParameterType.AddressParameter,
                });

        }
    }

    /// <summary>
    /// Shared guard for most lookups: any code other than success throws with the given function
    /// id. Callers that accept no data test for that code before calling this. The message text is
    /// the same for every caller.
    /// </summary>
    void CheckReturncode(APCIDBReturnCodes ret, ApciDbFunctions function)
    {
        if (ret != APCIDBReturnCodes.SUCCESS)
        {
            throw new ApcidbException("Error in GetParameterPropertiesData", (byte)ret, (function));
        }
    }

    /// <summary>
    /// Builds a Unit from two caption calls, both of which must succeed or the method throws. The
    /// ids become decimal strings, so unit 7 of quantity 2 yields the ids "7" and "2".
    /// </summary>
    public Unit GetUnit(byte unitId, byte quantityId)
    {
        StringBuilder unitCaption = new StringBuilder(51);
        var ret = Tea2ApciDataContext.DBGetUnitCaption(unitId, quantityId, unitCaption);
        CheckReturncode(ret, ApciDbFunctions.DbGetUnitCaption);
        StringBuilder quantityCaption = new StringBuilder(51);
        ret = Tea2ApciDataContext.DBGetQuantityCaption(quantityId, quantityCaption);
        CheckReturncode(ret, ApciDbFunctions.DbGetQuantityCaption);
        return new Unit(
            unitId.ToString(),
            new Tea2Plus.ValueRecord.TextPropertyValue(unitCaption.ToString()),
            new PhysicalDimension(
                quantityId.ToString(),
                new Tea2Plus.ValueRecord.TextPropertyValue(quantityCaption.ToString()),
                true),
            true);
    }

    /// <summary>
    /// Merges display conditions across several MID/MSW tuples. Empty conditions are ignored, and a
    /// code that gets conditions from several tuples has them joined with &amp;&amp;. Example: "x"
    /// from the first tuple and "y" from the second give "(x) &amp;&amp; (y)"; a third "z" gives
    /// "((x) &amp;&amp; (y)) &amp;&amp; (z)". A null Msw in any tuple throws inside
    /// GetDisplayCondition.
    /// </summary>
    public Dictionary<string, string> GetDisplayConditions(List<MidMswDst1Tuple> midMswTuples, List<string> parameterCodes)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        foreach (MidMswDst1Tuple midMswDst1Tuple in midMswTuples)
        {
            Dictionary<string, string> displayCoditionResults = GetDisplayConditions(midMswDst1Tuple.Mid, midMswDst1Tuple.Msw, parameterCodes);
            foreach (var pair in displayCoditionResults)
            {
                if (pair.Value != "")
                {
                    string val;
                    if (result.TryGetValue(pair.Key, out val))
                    {
                        result[pair.Key] = "(" + val + ") && (" + pair.Value + ")";
                    }
                    else
                    {
                        result.Add(pair.Key, pair.Value);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// One condition per code for a single MID/MSW; a repeated code makes Add throw.
    /// </summary>
    public Dictionary<string, string> GetDisplayConditions(byte mid, string msw, List<string> parameterCodes)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        foreach (string parameterCode in parameterCodes)
        {
            string condition = GetDisplayCondition(mid, msw, parameterCode);
            result.Add(parameterCode, condition);
        }

        return result;
    }

    /// <summary>
    /// Finds the parameters coupled with parameterCode under one MID and software part number, and
    /// turns their coupling data into a single condition string through Coupling.ConvertToString.
    /// When nothing is coupled, the empty coupling list is passed on as is.
    /// </summary>
    public string GetDisplayCondition(byte mid, string msw, string parameterCode)
    {
        // Checked before any handle is created, because the software part number filter is always
        // set in this method.
        if (msw == null)
        {
            throw new InvalidOperationException("Msw must not be null.");
        }

        int parameterRequestHandle = 0;
        int parameterFilterHandle = 1;
        List<Coupling> couplings = new List<Coupling>();
        try
        {
            APCIDBReturnCodes ret = Tea2ApciDataContext.DBRequest_Create(ref parameterRequestHandle);
            CheckReturncode(ret, ApciDbFunctions.DbRequestCreate);
            ret = Tea2ApciDataContext.DBFilter_Create(ref parameterFilterHandle);
            CheckReturncode(ret, ApciDbFunctions.DbFilterCreate);
            ret = Tea2ApciDataContext.DBRequest_AddCoupledParameterData(parameterRequestHandle);
            CheckReturncode(ret, ApciDbFunctions.DbRequestAddCoupledParameterData);
            ret = Tea2ApciDataContext.DBRequest_AddParameterCode(parameterRequestHandle);
            CheckReturncode(ret, ApciDbFunctions.DbRequestAddParameterCode);

            ret = Tea2ApciDataContext.DBFilter_SetMID(parameterFilterHandle, mid);
            CheckReturncode(ret, ApciDbFunctions.DbFilterSetMid);

            ret = Tea2ApciDataContext.DBFilter_SetSWPartNumber(parameterFilterHandle, msw);
            CheckReturncode(ret, ApciDbFunctions.DbFilterSetSwPartNumber);

            ret = Tea2ApciDataContext.DBFilter_AddCoupledWith(parameterFilterHandle, parameterCode);
            CheckReturncode(ret, ApciDbFunctions.DbFilterAddCoupledWith);

            int parameterOut = 0;
            ret = Tea2ApciDataContext.DBRequest_Execute(parameterRequestHandle, parameterFilterHandle, ref parameterOut);
            if (ret != APCIDBReturnCodes.WANTED_DATA_NOT_AVAILABLE)
            {
                CheckReturncode(ret, ApciDbFunctions.DbRequestExecute);
            }

            for (int i = 0; i < parameterOut; i++)
            {
                int data = 0;
                int length = 0;
                StringBuilder sbForDelta = new StringBuilder(6);
                double relativeValue = 0;
                byte operatorType = 0;
                // Each row yields data, length, a relative value and an operator byte; the byte is
                // cast through int to BinaryOperator, so its values must match that enum.
                ret = Tea2ApciDataContext.DBRequest_GetCoupledParameterData(parameterRequestHandle, ref data, ref length, sbForDelta, ref relativeValue, ref operatorType);
                CheckReturncode(ret, ApciDbFunctions.DbRequestGetCoupledParameterData);
                StringBuilder sb = new StringBuilder(6);
                ret = Tea2ApciDataContext.DBRequest_GetParameterCode(parameterRequestHandle, sb);
                CheckReturncode(ret, ApciDbFunctions.DbRequestGetParameterCode);

                couplings.Add(new Coupling(data, length, relativeValue, (BinaryOperator)(int)operatorType, sb.ToString()));
                // MoveNext is called only between rows, and here its result is checked.
                if (i + 1 < parameterOut)
                {
                    ret = Tea2ApciDataContext.DBRequest_MoveNext(parameterRequestHandle);
                    CheckReturncode(ret, ApciDbFunctions.DbRequestMoveNext);
                }
            }
        }
        finally
        {
            Tea2ApciDataContext.DBFilter_Delete(parameterFilterHandle);
            Tea2ApciDataContext.DBRequest_Delete(parameterRequestHandle);
        }

        return Coupling.ConvertToString(couplings);
    }

    /// <summary>
    /// Fetches the min and max parameter codes related to paramCode for a MID and part number. Both
    /// outputs are set only on success; otherwise the method throws.
    /// </summary>
    public void GetMinAndMaxParameterCodesForParameterCode(string paramCode, byte mid, string partNumber, out string minParam, out string maxParam)
    {
        StringBuilder smin = new StringBuilder(1001);
        StringBuilder smax = new StringBuilder(1001);
        smin.Append("");
        smax.Append("");

        var ret = Tea2ApciDataContext.DBGetMinAndMaxParameterCodesForParameterCode(paramCode, mid, partNumber, smin, smax);
        CheckReturncode(ret, ApciDbFunctions.DbGetMinAndMaxParameterCodesForParameterCode);
        minParam = smin.ToString();
        maxParam = smax.ToString();
    }

    /// <summary>
    /// Assigned from outside; Dispose disposes whatever is assigned here.
    /// </summary>
    public ISignalSource SignalSource { get; set; }
}
