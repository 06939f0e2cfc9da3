/*
 * Turns SOVD API error payloads into ExceptionBase instances through AutoMapper. When the type is
 * first initialised, reflection builds a shared, read-only lookup from SovdErrorCode to a
 * constructor. Each entry is the public constructor with a single string parameter on a concrete
 * exception type tagged with SovdErrorCodeAttribute. The instance constructor registers name-based
 * conversions between the two error-code enums and a converter for each error shape. Every
 * converter ends in CreateExceptionFromErrorCode, which maps the incoming ErrorCode to
 * SovdErrorCode through the resolving mapper and invokes the matching constructor with the
 * message.
 */
using System.Reflection;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.SharedKernel.Exceptions;
using AutoMapper;
using Sovd.Types;

namespace ElvaRo.Core.ActorModel.Services.Mapper;

/// <summary>
/// Converts incoming SOVD API errors into ProdCom SOVD-related exceptions.
/// </summary>
internal class SovdExceptionsProfile : Profile
{
    /// <summary>
    /// For every ProdCom exception type that declares a Code, get the corresponding constructors to be invoked in the CreateExceptionFromErrorCode method below.
    /// </summary>
    private static readonly IDictionary<SovdErrorCode, ConstructorInfo> exceptionConstructors;

    static SovdExceptionsProfile()
    {
        var exceptionBaseType = typeof(ExceptionBase);
        // Tagged types without a public single-string constructor are dropped, so their codes get
        // no entry. ToDictionary throws if two types carry the same code, which fails type
        // initialisation.
        exceptionConstructors = typeof(ErrorResponseException).Assembly
            .GetTypes()
            .Where(t => exceptionBaseType.IsAssignableFrom(t) && !t.IsAbstract)
            .Select(t => new
            {
                t,
                attribute = t.GetCustomAttribute<SovdErrorCodeAttribute>()
            })
            .Where(a => a.attribute != null)
            .Select(a => new { ExceptionType = a.t, ProdComSovdErrorCode = a.attribute!.Code })
            .ToList()
            .Select(ex => new
            {
                ex,
                constructor = ex.ExceptionType
                    .GetConstructors(BindingFlags.Public | BindingFlags.Instance)
                    .Select(c => new
                    {
                        c,
                        parameters = c.GetParameters().ToList()
                    })
                    .Where(a => a.parameters.Count == 1 && a.parameters[0].ParameterType == typeof(string))
                    .Select(a => a.c)
                    .FirstOrDefault()
            })
            .Where(a => a.constructor != null)
            .Select(a => KeyValuePair.Create(a.ex.ProdComSovdErrorCode, a.constructor!))
            .ToList().ToDictionary();
    }
    public SovdExceptionsProfile()
    {
        // These enum maps need a member with the same name in both enums; the numeric values may
        // differ.
        CreateMap<ErrorCode, SovdErrorCode>().ConvertUsing(ConvertEnumByName<ErrorCode, SovdErrorCode>);
        CreateMap<SovdErrorCode, ErrorCode>().ConvertUsing(ConvertEnumByName<SovdErrorCode, ErrorCode>);
        CreateMap<GenericError, ExceptionBase>().ConvertUsing(ConvertGenericErrorToException);
        CreateMap<GenericError2, ExceptionBase>().ConvertUsing(ConvertGenericError2ToException);
        CreateMap<DataError, ExceptionBase>().ConvertUsing(ConvertDataErrorToException);
        CreateMap<DataError2, ExceptionBase>().ConvertUsing(ConvertDataError2ToException);
        CreateMap<ICollection<DataError>, ExceptionBase>().ConvertUsing(ConvertDataErrorCollectionToException);
    }

    /// <summary>
    /// Matches by member name: a source value named X becomes the TDest member named X, and dest is
    /// ignored. An undefined source value throws ArgumentException, and a name absent from TDest
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    private static TDest ConvertEnumByName<TSource, TDest>(TSource src, TDest dest)
        where TSource : struct, Enum
        where TDest : struct, Enum
    {
        var enumName = Enum.GetName(src);
        if (string.IsNullOrEmpty(enumName))
            throw new ArgumentException($"Invalid enum value: {src}", nameof(src));
        if (Enum.TryParse<TDest>(enumName, out var result))
            return result;
        throw new ArgumentOutOfRangeException(nameof(src), src, $"No matching {typeof(TDest).Name} value found for {enumName}");
    }

    /// <summary>
    /// A null payload returns the existing destination unchanged rather than building an exception.
    /// </summary>
    private static ExceptionBase ConvertGenericErrorToException(GenericError? src, ExceptionBase dest, ResolutionContext ctx)
        => src == null ? dest : CreateExceptionFromErrorCode(src.Error_code, src.Message, ctx);

    private static ExceptionBase ConvertGenericError2ToException(GenericError2? src, ExceptionBase dest, ResolutionContext ctx)
        => src == null ? dest : CreateExceptionFromErrorCode(src.Error_code, src.Message, ctx);

    private static ExceptionBase ConvertDataErrorToException(DataError? src, ExceptionBase dest, ResolutionContext ctx)
    {
        if (src?.Error == null)
            return dest;

        // The path is prefixed to locate the failing element; path "/a" with message "m" gives
        // "Path: /a. m".
        var message = $"Path: {src.Path}. {src.Error.Message}";
        return CreateExceptionFromErrorCode(src.Error.Error_code, message, ctx);
    }

    private static ExceptionBase ConvertDataError2ToException(DataError2? src, ExceptionBase dest, ResolutionContext ctx)
    {
        if (src?.Error == null)
            return dest;

        var message = $"Path: {src.Path}. {src.Error.Message}";
        return CreateExceptionFromErrorCode(src.Error.Error_code, message, ctx);
    }

    private static ExceptionBase ConvertDataErrorCollectionToException(ICollection<DataError>? src, ExceptionBase dest, ResolutionContext ctx)
    {
        if (src == null || src.Count == 0)
            return dest;

        // Null entries and entries without an Error are skipped. An unknown code in any remaining
        // entry throws for the whole collection.
        var exceptions = src
            .Where(de => de?.Error != null)
            .Select(de => CreateExceptionFromErrorCode(de.Error!.Error_code, $"Path: {de.Path}. {de.Error.Message}", ctx))
            .ToList();

        if (exceptions.Count == 0)
            return dest;

        // A single error is returned unwrapped. Two or more are wrapped in one
        // SovdAggregateException, kept in input order.
        if (exceptions.Count == 1)
            return exceptions[0];

        return new SovdAggregateException("Multiple SOVD errors occurred", exceptions);
    }

    private static ExceptionBase CreateExceptionFromErrorCode(ErrorCode sovdTypesErrorCode, string message, ResolutionContext ctx)
    {
        // Resolving through ctx.Mapper applies the name-based enum map registered above, so an
        // unmatched name throws at this point.
        var prodComSovdErrorCode = ctx.Mapper.Map<SovdErrorCode>(sovdTypesErrorCode);
        if (!exceptionConstructors.ContainsKey(prodComSovdErrorCode))
            throw new ArgumentOutOfRangeException(nameof(sovdTypesErrorCode), sovdTypesErrorCode, $"No exception constructor found for SOVD error code '{sovdTypesErrorCode}' (ProdCom: '{prodComSovdErrorCode}')");

        // Each call invokes the constructor with the message alone and returns a new exception.
        return (ExceptionBase)exceptionConstructors[prodComSovdErrorCode].Invoke([message]);
    }
}
