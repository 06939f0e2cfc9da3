/*
 * Converts SOVD error payloads into exception instances for AutoMapper. The static constructor
 * runs once and builds a lookup from SovdErrorCode to an exception constructor. The instance
 * constructor registers the maps. Each error converter builds a message and passes it to
 * CreateExceptionFromErrorCode. That method converts the payload's ErrorCode to SovdErrorCode by
 * enum name, through the same mapper, and then invokes the cached constructor.
 */
using System.Reflection;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types;

namespace ElvaRo.Infrastructure.Services.Mapper.Sovd;

internal class SovdExceptionsProfile : AutoMapper.Profile
{
    private static readonly IDictionary<SovdErrorCode, ConstructorInfo> exceptionConstructors;

    static SovdExceptionsProfile()
    {
        var exceptionBaseType = typeof(ExceptionBase);
        // Only concrete ExceptionBase types from the assembly of ErrorResponseException are
        // scanned. Types without a SovdErrorCodeAttribute, or without a public constructor taking
        // one string, are dropped. If two types carry the same code, ToDictionary throws and the
        // whole type initializer fails.
        exceptionConstructors = typeof(ErrorResponseException).Assembly
            .GetTypes()
            .Where(t => exceptionBaseType.IsAssignableFrom(t) && !t.IsAbstract)
            .Select(t => new { t, attribute = t.GetCustomAttribute<SovdErrorCodeAttribute>() })
            .Where(c => c.attribute != null)
            .Select(c => new { ExceptionType = c.t, ProdComSovdErrorCode = c.attribute!.Code })
            .ToList()
            .Select(ex => new
            {
                ex,
                constructor = ex.ExceptionType.GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                    .Select(c => new { c, parameters = c.GetParameters().ToList() })
                    .Where(c => c.parameters.Count == 1 && c.parameters[0].ParameterType == typeof(string))
                    .Select(c => c.c)
                    .FirstOrDefault()
            })
            .Where(c => c.constructor != null)
            .Select(c => new KeyValuePair<SovdErrorCode, ConstructorInfo>(c.ex.ProdComSovdErrorCode, c.constructor!))
            .ToList()
            .ToDictionary();
    }

    public SovdExceptionsProfile()
    {
        // Both directions match members by name rather than by numeric value, so the two enums
        // must keep matching member names.
        CreateMap<ErrorCode, SovdErrorCode>()
            .ConvertUsing(ConvertEnumByName<ErrorCode, SovdErrorCode>);
        CreateMap<SovdErrorCode, ErrorCode>()
            .ConvertUsing(ConvertEnumByName<SovdErrorCode, ErrorCode>);

        CreateMap<GenericError, ExceptionBase>()
            .ConvertUsing(ConvertGenericErrorToException);

        CreateMap<GenericError2, ExceptionBase>()
            .ConvertUsing(ConvertGenericError2ToException);

        CreateMap<DataError, ExceptionBase>()
            .ConvertUsing(ConvertDataErrorToException);

        CreateMap<DataError2, ExceptionBase>()
            .ConvertUsing(ConvertDataError2ToException);

        CreateMap<System.Collections.Generic.ICollection<DataError>, ExceptionBase>()
            .ConvertUsing(ConvertDataErrorCollectionToException);
    }

    /// <summary>
    /// For example, a source value named Foo becomes the TDest member named Foo. An undefined
    /// source value, such as a cast integer, has no name and throws ArgumentException. A name
    /// missing from TDest throws ArgumentOutOfRangeException.
    /// </summary>
    private static TDest ConvertEnumByName<TSource, TDest>(TSource src, TDest dest)
        where TSource : struct, Enum
        where TDest : struct, Enum
    {
        var name = Enum.GetName(src);
        if (string.IsNullOrEmpty(name))
            throw new System.ArgumentException($"Invalid enum value: {src}", nameof(src));

        // TryParse without the ignoreCase flag matches case-sensitively, so names differing only
        // in case do not match.
        return Enum.TryParse<TDest>(name, out var result)
            ? result
            : throw new System.ArgumentOutOfRangeException(nameof(src), src,
                $"No matching {typeof(TDest).Name} value found for {name}");
    }

    private static ExceptionBase ConvertGenericErrorToException(GenericError? src, ExceptionBase dest, AutoMapper.ResolutionContext ctx)
    {
        // A null payload yields the destination object AutoMapper supplied instead of a new
        // exception.
        if (src == null)
            return dest;

        return CreateExceptionFromErrorCode(src.Error_code, src.Message, ctx);
    }

    private static ExceptionBase ConvertGenericError2ToException(GenericError2? src, ExceptionBase dest, AutoMapper.ResolutionContext ctx)
    {
        if (src == null)
            return dest;

        return CreateExceptionFromErrorCode(src.Error_code, src.Message, ctx);
    }

    private static ExceptionBase ConvertDataErrorToException(DataError? src, ExceptionBase dest, AutoMapper.ResolutionContext ctx)
    {
        // A data error whose inner Error is null carries no code, so it is treated like a null
        // payload.
        if (src?.Error == null)
            return dest;

        // The path is prefixed so the resulting exception shows where in the data the error
        // occurred.
        var message = $"Path: {src.Path}. {src.Error.Message}";
        return CreateExceptionFromErrorCode(src.Error.Error_code, message, ctx);
    }

    private static ExceptionBase ConvertDataError2ToException(DataError2? src, ExceptionBase dest, AutoMapper.ResolutionContext ctx)
    {
        if (src?.Error == null)
            return dest;

        var message = $"Path: {src.Path}. {src.Error.Message}";
        return CreateExceptionFromErrorCode(src.Error.Error_code, message, ctx);
    }

    private static ExceptionBase ConvertDataErrorCollectionToException(System.Collections.Generic.ICollection<DataError>? src, ExceptionBase dest, AutoMapper.ResolutionContext ctx)
    {
        if (src == null || src.Count == 0)
            return dest;

        // Null entries and entries without Error are skipped. For example, three entries where one
        // has a null Error give two exceptions, which are then wrapped in an aggregate.
        var exceptions = src
            .Where(de => de?.Error != null)
            .Select(de => CreateExceptionFromErrorCode(de.Error.Error_code, $"Path: {de.Path}. {de.Error.Message}", ctx))
            .ToList();

        if (exceptions.Count == 0)
            return dest;

        // A single exception is returned directly rather than being wrapped.
        if (exceptions.Count == 1)
            return exceptions[0];

        return new SovdAggregateException("Multiple SOVD errors occurred", exceptions);
    }

    private static ExceptionBase CreateExceptionFromErrorCode(ErrorCode sovdTypesErrorCode, string message, AutoMapper.ResolutionContext ctx)
    {
        // This relies on the ErrorCode-to-SovdErrorCode map, so ctx.Mapper must include this
        // profile.
        var prodComSovdErrorCode = ctx.Mapper.Map<SovdErrorCode>(sovdTypesErrorCode);

        if (!exceptionConstructors.ContainsKey(prodComSovdErrorCode))
            throw new System.ArgumentOutOfRangeException(
                nameof(sovdTypesErrorCode),
                sovdTypesErrorCode,
                $"No exception constructor found for SOVD error code '{sovdTypesErrorCode}' (ProdCom: '{prodComSovdErrorCode}')");

        // The argument array holds exactly one string, matching the single-string constructor
        // signature selected in the static constructor.
        return (ExceptionBase)exceptionConstructors[prodComSovdErrorCode].Invoke([message]);
    }
}
