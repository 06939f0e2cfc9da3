using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Exceptions;

/// <summary>
/// Thrown for all RP1210 exceptions.
/// </summary>
[Serializable]
[ErrorCode(20003)]
public class Rp1210Exception : ApciPlusWrapperException
{
    /// <summary>
    /// Kept so the public properties read their values from the library exception on each access
    /// instead of copying them at construction time.
    /// </summary>
    private readonly Torronix.ApciPlus.Error.Rp1210Exception innerException;
    /// <summary>
    /// Turns the library's function and error code values into this wrapper's own domain types
    /// whenever those properties are read.
    /// </summary>
    private readonly IMapperService mapperService;

    /// <summary>
    /// Internal, so only this library creates it. Both arguments are required because the
    /// properties dereference them later.
    /// </summary>
    internal Rp1210Exception(Torronix.ApciPlus.Error.Rp1210Exception innerException, IMapperService mapperService)
        : base(innerException)
    {
        ArgumentNullException.ThrowIfNull(innerException);
        ArgumentNullException.ThrowIfNull(mapperService);

        this.innerException = innerException;
        this.mapperService = mapperService;
    }

    /// <inheritdoc />
    public override string Message => innerException.Message;

    /// <summary>
    /// Gets the function <see cref="Domain.Rp1210Function"/>.
    /// </summary>
    public Rp1210Function Function => mapperService.Map<Rp1210Function>(innerException.Function);

    /// <summary>
    /// Gets the RP1210 error codes.
    /// </summary>
    public ErrorCodes Rp1210ErrorCode => mapperService.Map<ErrorCodes>(innerException.ErrorCode);

    /// <summary>
    /// Gets the sub error code.
    /// </summary>
    public int SubErrorCode => innerException.SubErrorCode;

    /// <summary>
    /// Gets the description.
    /// </summary>
    public string Description => innerException.Description;

    /// <summary>
    /// Gets the adapter.
    /// </summary>
    public IAdapter Adapter => mapperService.Map<IAdapter>(innerException.Adapter);
}
