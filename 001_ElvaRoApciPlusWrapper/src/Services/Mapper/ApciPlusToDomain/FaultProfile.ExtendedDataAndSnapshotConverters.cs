using AutoMapper;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Services.Mapper.ApciPlusToDomain;

/// <summary>
/// Defines a profile for mapping ApciPlus objects to domain or application-specific objects.
/// </summary>
/// <remarks>Use this profile to configure how ApciPlus types are mapped to types used within your application.
/// This is typically accomplished by registering the profile with your object mapping configuration (such as AutoMapper)
/// to enable seamless conversion between ApciPlus and application models.</remarks>
public partial class FaultProfile : Profile
{
    /// <summary>
    /// Converts the specified ApciPlus extended data records to the wrapper's extended data representation.
    /// </summary>
    /// <param name="src">The source extended data to convert. Contains the records to be mapped to the destination type.</param>
    /// <param name="dest">The destination object for the converted extended data.</param>
    /// <param name="ctx">The resolution context for the current mapping operation. Provides access to mapping configuration and services.</param>
    /// <returns>An ExtendedDatas instance containing the converted records from the source. Returns null if the source is null.</returns>
    private ExtendedDatas? ConvertExtendedData(Torronix.ApciPlus.Tea2Plus.Entities.ExtendedDatas? src, ExtendedDatas dest, ResolutionContext ctx)
    {
        // A null source maps to null rather than to an empty collection; an empty source yields an
        // empty ExtendedDatas.
        if (src == null)
        {
            return null;
        }

        List<ExtendedData> extendedDataList = [];

        foreach (var extendedData in src)
        {
            IValueRecord? interpretedValue = null;

            // Only date-time and scalar values are converted; any other interpreted value type
            // leaves interpretedValue null, so the record is kept with its raw Data but no interpreted value.
            switch (extendedData.InterpretedValue)
            {
                case Torronix.ApciPlus.Architecture.ValueRecord.IDateTimeRecord dateTimeRecord:
                    interpretedValue = ctx.Mapper.Map<IDateTimeRecord>(dateTimeRecord);
                    break;
                case Torronix.ApciPlus.Architecture.ValueRecord.IScalarRecord scalarRecord:
                    interpretedValue = ctx.Mapper.Map<IScalarRecord>(scalarRecord);
                    break;
            }

            // A record is added even when it carries an error, so read failures stay visible next
            // to the successful records.
            var domainExtendedData = new ExtendedData
            {
                RecordNumber = ctx.Mapper.Map<ExtendedDataRecordNumber>(extendedData.RecordNumber),
                Data = extendedData.Data,
                InterpretedValue = interpretedValue,
                Error = ctx.Mapper.Map<ApciPlusWrapperException>(extendedData.Error),
            };
            extendedDataList.Add(domainExtendedData);
        }

        return new ExtendedDatas(extendedDataList);
    }

    /// <summary>
    /// Converts a snapshot of Tea2Plus data from its ApciPlus representation to the wrapper's domain model.
    /// </summary>
    /// <param name="src">The source snapshot object containing raw Tea2Plus data to be converted. Can be null.</param>
    /// <param name="dest">The destination snapshot object for the converted data.</param>
    /// <param name="ctx">The resolution context for the current mapping operation. Provides access to mapping configuration and services.</param>
    /// <returns>A Tea2PlusSnapshot instance containing the converted data, or null if the source snapshot is null.</returns>
    private Tea2PlusSnapshot? ConvertSnapshot(Torronix.ApciPlus.Tea2Plus.Entities.Snapshots? src, Tea2PlusSnapshot dest, ResolutionContext ctx)
    {
        // A null source maps to null; an empty source yields a snapshot with no data and no
        // errors.
        if (src == null)
        {
            return null;
        }

        List<ITea2PlusSnapshotData> datas = [];
        List<Exception> exceptions = [];

        foreach (var entry in src)
        {
            // The record number is mapped once per snapshot entry and shared by every parameter
            // row built from that entry, so each flattened row still tells which snapshot it came
            // from.
            var destRecord = ctx.Mapper.Map<SnapshotRecordNumber>(entry.RecordNumber);

            foreach (var parameter in entry)
            {
                // Snapshots are flattened: one row per parameter, in source order, across all
                // entries.
                datas.Add(new Tea2PlusSnapshotData
                {
                    ParameterId = ctx.Mapper.Map<IParameterId>(parameter.Id),
                    Value = ctx.Mapper.Map<IValueRecord>(parameter.Value),
                    RecordNumber = destRecord,
                });
            }

            // Errors from all entries are pooled into one list with no link to their record
            // number, so a caller cannot tell which snapshot raised a given error.
            exceptions.AddRange(ctx.Mapper.Map<List<ApciPlusWrapperException>>(entry.Errors));
        }
        return new Tea2PlusSnapshot(datas, exceptions);
    }
}
