/*
 * Builds a value record from one of four definition sources: a database parameter struct, a PID
 * struct, a PPID struct or an XML definition element. Each constructor fills only its own source
 * field and globalData, and GetValueRecord checks parameter, PID and PPID in that order, falling
 * back to XML. The PID and PPID paths first ask an optional signal source for enum or bit-field
 * details and set isSizeKnown only when such details produced the record. Otherwise a format byte
 * picks between scalar, string, array, matrix and axis records, with units, enum captions and enum
 * values looked up through globalData.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2.DataSource;

namespace Torronix.ApciPlus.Tea2.ValueRecord;

#nullable enable

internal sealed class ValueRecordBuilder
{
    private static BothLogs log = new (new DoubleLog(typeof(ValueRecordBuilder)));

    private readonly ParameterStruct? parameterStruct;
    private readonly PIDStruct? pidStruct;
    private readonly PPIDStruct? ppidStruct;
    private readonly IGlobalData globalData;
    /// <summary>
    /// Set only by the PID and PPID constructors, where it must be positive. It gives the string
    /// data size or the array length for those sources.
    /// </summary>
    private readonly int size;
    /// <summary>
    /// Set only by the XML constructor, and the unconditional fallback in GetValueRecord relies on
    /// that.
    /// </summary>
    private readonly XElement? xmlDefinition;

    public ValueRecordBuilder(ParameterStruct parameterStruct, IGlobalData globalData)
    {
        Check.NotNull.Require(log, parameterStruct, nameof(parameterStruct));
        Check.NotNull.Require(log, globalData, nameof(globalData));

        this.parameterStruct = parameterStruct;
        this.globalData = globalData;
    }

    public ValueRecordBuilder(XElement definition, IGlobalData globalData)
    {
        Check.NotNull.Require(log, definition, nameof(definition));
        Check.NotNull.Require(log, globalData, nameof(globalData));

        xmlDefinition = definition;
        this.globalData = globalData;
    }

    public ValueRecordBuilder(PIDStruct pidStruct, IGlobalData globalData, int size)
    {
        Check.NotNull.Require(log, pidStruct, nameof(pidStruct));
        Check.NotNull.Require(log, globalData, nameof(globalData));
        Check.InRange.Require(log, size > 0, nameof(size), size, "Zero size not allowed.");

        this.pidStruct = pidStruct;
        this.globalData = globalData;
        this.size = size;
    }

    public ValueRecordBuilder(PPIDStruct ppidStruct, IGlobalData globalData, int size)
    {
        Check.NotNull.Require(log, ppidStruct, nameof(ppidStruct));
        Check.NotNull.Require(log, globalData, nameof(globalData));
        Check.InRange.Require(log, size > 0, nameof(size), size, "Zero size not allowed.");

        this.ppidStruct = ppidStruct;
        this.globalData = globalData;
        this.size = size;
    }

    public IValueRecord GetValueRecord(out bool isSizeKnown)
    {
        // Starts as false, and only the PID and PPID paths can turn it true, when signal details
        // supplied the record.
        isSizeKnown = false;

        if (parameterStruct != null)
        {
            return GetValueRecordFromParameterStruct();
        }

        if (pidStruct != null)
        {
            return GetValueRecordFromPidStruct(ref isSizeKnown);
        }

        if (ppidStruct != null)
        {
            return GetValueRecordFromPpidStruct(ref isSizeKnown);
        }

        // Reached when no struct was given, which for a built instance means the XML constructor
        // was used, so xmlDefinition is present.
        return GetValueRecordFromXmlElement();
    }

    public IValueRecord GetValueRecord() => GetValueRecord(out _);

    private IValueRecord GetValueRecordFromXmlElement()
    {
        // The element name is compared with the scalar, enum, string, array, matrix and axis names
        // in turn, and any other name ends in the XmlException below.
        if (xmlDefinition!.Name.Equals(XmlDefinition.DataDef1_0.Elem.Scalar))
        {
            return BuildScalarRecord(xmlDefinition!);
        }


        if (xmlDefinition!.Name.Equals(XmlDefinition.DataDef1_0.Elem.Enum))
        {
            return BuildEnumRecord();
        }

        if (xmlDefinition!.Name.Equals(XmlDefinition.DataDef1_0.Elem.String))
        {
            return BuildStringRecord();
        }

        if (xmlDefinition!.Name.Equals(XmlDefinition.DataDef1_0.Elem.Array))
        {
            return BuildArrayRecord();
        }

        if (xmlDefinition!.Name.Equals(XmlDefinition.DataDef1_0.Elem.Matrix))
        {
            return BuildMatrixRecord();
        }

        if (xmlDefinition!.Name.Equals(XmlDefinition.DataDef1_0.Elem.Axis))
        {
            return BuildAxisRecord();
        }

        throw new XmlException("The xml element does not represent a value record definition.");
    }

    private IValueRecord BuildMatrixRecord()
    {
        // A matrix with a leaf directly under it is one-dimensional. Otherwise a dimension element
        // wraps a leaf, which gives the two-dimensional form. Storage is created only on the
        // top-level record that gets returned.
        var leaf = xmlDefinition!.Element(XmlDefinition.DataDef1_0.Elem.MatrixLeaf);
        if (leaf != null)
        {
            var record = BuildMatrixDimensionLeaf(leaf, 0);
            record.CreateStorage();

            return record;
        }

        var dim = xmlDefinition!.Element(XmlDefinition.DataDef1_0.Elem.MatrixDimension);
        if (dim != null)
        {
            var record = BuildMatrixDimension(dim, 0);
            record.CreateStorage();

            return record;
        }

        throw new XmlException("Not a valid matrix.");
    }

    private MatrixDimension BuildMatrixDimension(XElement dim, int index)
    {
        // Explicitly converting a missing XAttribute to int throws ArgumentNullException, so
        // length is mandatory here, while the string conversion for the axis code yields null when
        // that attribute is absent.
        var length = (int) dim.Attribute(XmlDefinition.DataDef1_0.Attr.length)!;
        var axisParameterCode = (string) dim.Attribute(XmlDefinition.DataDef1_0.Attr.axisParameterCode)!;

        var leaf = dim
            .Element(XmlDefinition.DataDef1_0.Elem.DimensionElement)!
            .Element(XmlDefinition.DataDef1_0.Elem.MatrixLeaf);
        // A nested leaf gets index -1 and the outer dimension gets the caller's index, which
        // matches the database path that calls GetMatrixDimensionLeaf(-1) under a dimension.
        var subLeaf = BuildMatrixDimensionLeaf(leaf!, -1);

        return new MatrixDimension(index, length, axisParameterCode, subLeaf);
    }

    private MatrixDimensionLeaf BuildMatrixDimensionLeaf(XElement leaf, int index)
    {
        var length = (int)leaf.Attribute(XmlDefinition.DataDef1_0.Attr.length)!;
        var axisParameterCode = (string)leaf.Attribute(XmlDefinition.DataDef1_0.Attr.axisParameterCode)!;

        var scalar = leaf
            .Element(XmlDefinition.DataDef1_0.Elem.LeafElement)!
            .Element(XmlDefinition.DataDef1_0.Elem.Scalar);
        var record = BuildScalarRecord(scalar!);

        return new MatrixDimensionLeaf(index, length, axisParameterCode, record);
    }

    private IValueRecord BuildArrayRecord()
    {
        // The length is read as int and then narrowed to short for the ArrayRecord constructor.
        var length = (short) (int) xmlDefinition!.Attribute(XmlDefinition.DataDef1_0.Attr.length)!;
        var scalar = xmlDefinition!
            .Element(XmlDefinition.DataDef1_0.Elem.ArrayElement)!
            .Element(XmlDefinition.DataDef1_0.Elem.Scalar);

        var scalarRecord = BuildScalarRecord(scalar!);
        return new ArrayRecord(scalarRecord, length);
    }

    private AxisRecord BuildAxisRecord()
    {
        var length = (short)(int) xmlDefinition!.Attribute(XmlDefinition.DataDef1_0.Attr.length)!;
        // Enum.Parse matches the attribute text against the AxisType names case-sensitively and
        // throws ArgumentException for any other text.
        var axis = Enum.Parse<AxisType>((string) xmlDefinition!.Attribute(XmlDefinition.DataDef1_0.Attr.axis)!);
        var scalar = xmlDefinition!
            .Element(XmlDefinition.DataDef1_0.Elem.AxisElement)!
            .Element(XmlDefinition.DataDef1_0.Elem.Scalar);

        var scalarRecord = BuildScalarRecord(scalar!);
        return new AxisRecord(scalarRecord, length, axis);
    }

    private IValueRecord BuildStringRecord()
    {
        var dataSize = (int) xmlDefinition!.Attribute(XmlDefinition.DataDef1_0.Attr.dataSize)!;
        
        return new StringRecord(dataSize);
    }

    private IValueRecord BuildEnumRecord()
    {
        var globalDataId = (int) xmlDefinition!.Attribute(XmlDefinition.DataDef1_0.Attr.globalDataRef)!;
        // The globalDataRef id selects both the enum caption and its value set, and the data size
        // is narrowed to byte.
        var size = (byte) (int) xmlDefinition!.Attribute(XmlDefinition.DataDef1_0.Attr.dataSize)!;
        var caption = globalData.GetEnumCaption(globalDataId);
        var values = globalData.GetEnumValues(globalDataId);

        return new EnumRecord(size, caption, values, globalDataId);
    }

    private ScalarRecord BuildScalarRecord(XElement element)
    {
        var datatype = (string) element.Attribute(XmlDefinition.DataDef1_0.Attr.datatype)!;
        // XAttribute's double conversion parses XML number syntax, so the result does not depend
        // on the current culture.
        double min = (double) element.Attribute(XmlDefinition.DataDef1_0.Attr.minValue)!;
        double max = (double) element.Attribute(XmlDefinition.DataDef1_0.Attr.maxValue)!;
        var decimals = (int) element.Attribute(XmlDefinition.DataDef1_0.Attr.numberOfDecimals)!;
        var unit = element.Element(XmlDefinition.DataDef1_0.Elem.Unit);

        var unitId = (int)unit!.Attribute(XmlDefinition.DataDef1_0.Attr.globalDataRef)!;
        var quantityId = (int) unit!.Attribute(XmlDefinition.DataDef1_0.Attr.physicalDimensionDataRef)!;

        // The unit and quantity ids are narrowed to byte for the unit lookup, and the datatype
        // string is turned into a byte width.
        return new ScalarRecord(min, max, DataTypeToSize(datatype), globalData.GetUnit((byte)unitId, (byte)quantityId), (byte)decimals);
    }
    /// <summary>
    /// Maps a datatype name to a byte width, so "uint16" gives 2 and "float32" gives 4. Any name
    /// not listed, including an unknown one, falls through to 8.
    /// </summary>
    private byte DataTypeToSize(string dataType)
    {
        switch (dataType)
        {
            case "uint8":
            case "int8":
                return 1;
            case "int16":
            case "uint16":
                return 2;
            case "int32":
            case "uint32":
            case "float32":
                return 4;
        }
        return 8;
    }

    internal byte GetPidDataSize(short pid)
    {
        // The width comes from where the number falls within 256-wide blocks: 0–127 or 256–383
        // give 1 byte, and 128–191 or 384–447 give 2. Everything else gives 4. For example, 300
        // gives 1, 400 gives 2, and 200, 600 or a negative number give 4.
        if (pid is >= 0 and <= 127 or >= 256 and <= 383)
        {
            return 1;
        }

        if (pid is >= 128 and <= 191 or >= 384 and <= 447)
        {
            return 2;
        }

        return 4;
    }

    internal byte GetPpidDataSize(short ppid)
    {
        // This uses the same block pattern as PIDs, repeated across the eight 256-wide blocks from
        // 0 to 2047. For example, 1300 falls in 1280–1407 and gives 1, 1450 falls in 1408–1471 and
        // gives 2, and 1500 or 2100 gives 4.
        if (ppid is >= 0 and <= 127 or >= 256 and <= 383 or >= 512 and <= 639 or >= 768 and <= 895
                or >= 1024 and <= 1151 or >= 1280 and <= 1407 or >= 1536 and <= 1663 or >= 1792 and <= 1919)
        {
            return 1;
        }

        if (ppid is >= 128 and <= 191 or >= 384 and <= 447 or >= 640 and <= 703 or >= 896 and <= 959
                or >= 1152 and <= 1215 or >= 1408 and <= 1471 or >= 1664 and <= 1727 or >= 1920 and <= 1983)
        {
            return 2;
        }

        return 4;
    }

    private IValueRecord GetValueRecordFromPidStruct(ref bool isSizeKnown)
    {
        // Enum or bit-field details from the signal source take precedence over the struct's
        // format byte.
        var record = CheckForSignalDetails();
        if (record != null)
        {
            isSizeKnown = true;
            return record;
        }

        switch (pidStruct!.bFormat)
        {
            case 0:
                // The scalar width comes from the PID number ranges, not from a field of the
                // struct.
                return new ScalarRecord(pidStruct!.dMin, pidStruct.dMax, GetPidDataSize(pidStruct!.sPIDNumber),
                    globalData.GetUnit(pidStruct.bUnitCode, pidStruct.bQuantityCode), pidStruct.bNumberOfDecimals);
            case 1:
                return new StringRecord(size);
            case 2:
                // Format 2 gives an array of size elements, each with data size 1, using the
                // struct's limits and unit.
                return new ArrayRecord(pidStruct!.dMin, pidStruct.dMax, (short)size,
                    globalData.GetUnit(pidStruct.bUnitCode, pidStruct.bQuantityCode), 1, pidStruct.bNumberOfDecimals);
            default:
                throw new InvalidOperationException("Invalid format parameter");
        }
    }

    private IValueRecord? CheckForSignalDetails()
    {
        // If globalData does not implement ISignalSourceProvider, the as-cast gives null and no
        // details are consulted.
        var signalSource = (globalData as ISignalSourceProvider)?.SignalSource;
        if (signalSource != null)
        {
            var details = GetDetails(signalSource);
            // Only enum and bit-field details produce a record, so any other kind of details
            // returns null and the format switch decides.
            if (details is IEnumSignalDetails enumDetails)
            {
                return new EnumRecord(enumDetails);
            }
            if (details is IBitFieldSignalDetails bitFieldDetails)
            {
                // The table flag is true only when the PID or PPID format byte is 2, which is the
                // same value that selects an array record.
                return new BitFieldRecord(bitFieldDetails, IsTableType());
            }
        }

        return null;
    }

    private ISignalDetails? GetDetails(ISignalSource signalSource)
    {
        if (pidStruct != null)
        {
            return signalSource.GetPidDetails(pidStruct.sPIDNumber);
        }

        if (ppidStruct != null)
        {
            return signalSource.GetPpidDetails(ppidStruct.SPPIDNumber);
        }

        // This is reached only when neither PID nor PPID was given, and then no signal details
        // apply.
        return null;
    }

    private IValueRecord GetValueRecordFromPpidStruct(ref bool isSizeKnown)
    {
        // This follows the same precedence as the PID path, but it uses the PPID number and PPID
        // fields.
        IValueRecord? record = CheckForSignalDetails();
        if (record != null)
        {
            isSizeKnown = true;
            return record;
        }

        switch (ppidStruct!.BFormat)
        {
            case 0:
                // The scalar width comes from the PPID number ranges.
                return new ScalarRecord(ppidStruct.DMin, ppidStruct.DMax, GetPpidDataSize(ppidStruct.SPPIDNumber),
                    globalData.GetUnit(ppidStruct.BUnitCode, ppidStruct.BQuantityCode), ppidStruct.BNumberOfDecimals);
            case 1:
                return new StringRecord(size);
            case 2:
                return new ArrayRecord(ppidStruct.DMin, ppidStruct.DMax, (short) size,
                    globalData.GetUnit(ppidStruct.BUnitCode, ppidStruct.BQuantityCode), 1, ppidStruct.BNumberOfDecimals);
            default:
                throw new InvalidOperationException("Invalid format parameter");
        }
    }

    private bool IsTableType()
    {
        if (pidStruct != null)
        {
            return IsTableType(pidStruct.bFormat);
        }

        // The format byte is read only when a PPID struct exists, so with neither struct this
        // returns false.
        return ppidStruct != null && IsTableType(ppidStruct.BFormat);
    }

    private bool IsTableType(byte format)
    {
        return format == 2;
    }

    private IValueRecord GetValueRecordFromParameterStruct()
    {
        switch (parameterStruct!.bFormat)
        {
            case 0:
                // An enum code of zero means a plain scalar, and any other code gives an enum
                // record whose caption and values are looked up by that code.
                if (parameterStruct.nEnumCode == 0)
                {
                    return new ScalarRecord(parameterStruct.dMin, parameterStruct.dMax, parameterStruct.bDataSize,
                        globalData.GetUnit(parameterStruct.bUnitCode, parameterStruct.bQuantityCode),
                        parameterStruct.bNumberOfDecimals);
                }

                return new EnumRecord(parameterStruct.bDataSize,
                    globalData.GetEnumCaption(parameterStruct.nEnumCode), globalData.GetEnumValues(parameterStruct.nEnumCode), parameterStruct.nEnumCode);
            case 1:
                return new StringRecord(parameterStruct.bDataSize);
            case 2:
                // Format 2 needs an X count from 2 to 4096 and a Y count of exactly 1, so 10×1
                // passes and 10×2 throws.
                if (parameterStruct.sXAxisNumberOfData < 2 || parameterStruct.sXAxisNumberOfData > 4096 ||
                    parameterStruct.sYAxisNumberOfData != 1)
                {
                    throw new InvalidOperationException("Illegal data supplied from database");
                }
                return new ArrayRecord(parameterStruct.dMin, parameterStruct.dMax,
                    parameterStruct.sXAxisNumberOfData,
                    globalData.GetUnit(parameterStruct.bUnitCode, parameterStruct.bQuantityCode),
                    parameterStruct.bDataSize, parameterStruct.bNumberOfDecimals);
            case 3:
                if (parameterStruct.sXAxisNumberOfData < 2 || parameterStruct.sXAxisNumberOfData > 4096 ||
                    parameterStruct.sYAxisNumberOfData != 1)
                {
                    throw new InvalidOperationException("Illegal data supplied from database");
                }

                // Format 3 gives a one-dimensional matrix, which is a single leaf at index 0 over
                // the X count, with storage created before it is returned.
                var matrixLeafRecord = GetMatrixDimensionLeaf(0);
                matrixLeafRecord.CreateStorage();
                return matrixLeafRecord;
            case 4:
                // Both counts must be from 2 to 2048 and their product at most 4096, so 64×64 =
                // 4096 passes and 65×64 = 4160 throws.
                if (parameterStruct.sXAxisNumberOfData < 2 || parameterStruct.sXAxisNumberOfData > 2048 ||
                    parameterStruct.sYAxisNumberOfData < 2 || parameterStruct.sYAxisNumberOfData > 2048 ||
                    parameterStruct.sXAxisNumberOfData * parameterStruct.sYAxisNumberOfData > 4096)
                {
                    throw new InvalidOperationException("Illegal data supplied from database");
                }
                // The outer dimension runs over Y with the Y axis code, and each of its entries is
                // an X leaf at index -1 built from the same scalar limits.
                var dimRecord = new MatrixDimension(0,
                    parameterStruct.sYAxisNumberOfData,
                    parameterStruct.szYAxisParameterCode,
                    GetMatrixDimensionLeaf(-1));
                dimRecord.CreateStorage();

                return dimRecord;
            case 5:
                // Format 5 is an X axis and uses the same count rules as a plain array, with the
                // record's length taken from the X count.
                if (parameterStruct.sXAxisNumberOfData < 2 || parameterStruct.sXAxisNumberOfData > 4096 ||
                    parameterStruct.sYAxisNumberOfData != 1)
                {
                    throw new InvalidOperationException("Illegal data supplied from database");
                }
                return new AxisRecord(parameterStruct.dMin, parameterStruct.dMax,
                    parameterStruct.sXAxisNumberOfData,
                    globalData.GetUnit(parameterStruct.bUnitCode, parameterStruct.bQuantityCode),
                    parameterStruct.bDataSize, parameterStruct.bNumberOfDecimals,
                    AxisType.X);
            case 6:
                // Format 6 is a Y axis, so the rule is mirrored: the Y count must be from 2 to
                // 2048, the X count must be exactly 1, and the Y count becomes the length.
                if (parameterStruct.sYAxisNumberOfData < 2 || parameterStruct.sYAxisNumberOfData > 2048 ||
                    parameterStruct.sXAxisNumberOfData != 1)
                {
                    throw new InvalidOperationException("Illegal data supplied from database");
                }
                return new AxisRecord(parameterStruct.dMin, parameterStruct.dMax,
                    parameterStruct.sYAxisNumberOfData,
                    globalData.GetUnit(parameterStruct.bUnitCode, parameterStruct.bQuantityCode),
                    parameterStruct.bDataSize, parameterStruct.bNumberOfDecimals,
                    AxisType.Y);
            default:
                throw new InvalidOperationException("Invalid format parameter");
        }
    }

    private MatrixDimensionLeaf GetMatrixDimensionLeaf(int index)
    {
        // Every matrix cell shares this one scalar definition, which takes the struct's min, max,
        // data size, unit and decimals.
        var record = new ScalarRecord(parameterStruct!.dMin, parameterStruct.dMax, parameterStruct.bDataSize,
            globalData.GetUnit(parameterStruct.bUnitCode, parameterStruct.bQuantityCode),
            parameterStruct.bNumberOfDecimals, null, -1);
        var leafRecord = new MatrixDimensionLeaf(index, parameterStruct.sXAxisNumberOfData,
            parameterStruct.szXAxisParameterCode, record);

        return leafRecord;
    }
}
