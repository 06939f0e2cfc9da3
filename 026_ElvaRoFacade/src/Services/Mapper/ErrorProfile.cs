using AutoMapper;
using Dordera.ProdCom.Types.Model.Error;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Facade.Services.Mapper;

/// <summary>
/// Maps ProdCom exceptions on IProdComErrors.
/// </summary>
/// <seealso cref="AutoMapper.Profile" />
internal class ErrorProfile : Profile
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ErrorProfile" /> class.
    /// </summary>
    public ErrorProfile()
    {
        // Every Exception mapped to IProdComError is built as ProdComError through this one
        // converter, so derived exception types need no maps of their own.
        this.CreateMap<Exception, IProdComError, ProdComError>()
            .ConvertUsing(ConvertExceptionToProdComError);
    }

    /// <summary>
    /// Converts a exception to a prodCom error
    /// </summary>
    /// <param name="src">The SRC.</param>
    /// <param name="dest">The DEST.</param>
    /// <param name="ctx">The CTX.</param>
    /// <returns></returns>
    private ProdComError ConvertExceptionToProdComError(Exception? src, ProdComError dest, ResolutionContext ctx)
    {
        // A null exception returns the destination untouched, which may itself be null when no
        // destination was supplied.
        if (src is null) return dest;

        // GetExceptionBase never returns null for a non-null input, so this branch always runs
        // once src is non-null, and the return of dest below is not reached on that path.
        if (GetExceptionBase(src) is { } exceptionBase)
        {
            // The numeric code is the integer value of the ErrorCode enum, so renumbering that
            // enum changes the codes callers receive.
            return new ProdComError
            {
                Code = ((int)exceptionBase.ErrorCode),
                Message = exceptionBase.Message
            };
        }

        return dest;
    }

    /// <summary>
    /// Gets the exception base.
    /// </summary>
    /// <param name="exception">The exception.</param>
    /// <returns></returns>
    private static ExceptionBase GetExceptionBase(Exception exception)
    {
        // Exceptions outside the ExceptionBase hierarchy are wrapped in a ProdComException, so any
        // failure still yields a code and a message. The wrapped exception is passed in, so the
        // resulting message depends on that constructor.
        return exception switch
        {
            null => new ElvaRo.Core.Exceptions.ProdComException(),
            ExceptionBase exceptionBase => exceptionBase,
            _ => new ElvaRo.Core.Exceptions.ProdComException(exception)
        };
    }
}
