/*
 * Wraps an inner exception with a message, tagged with error code 10000.
 */
namespace ElvaRo.SharedKernel.Exceptions;

[ErrorCode(10000)]
public class SharedKernelException : ExceptionBase
{
    public SharedKernelException(
        string message,
        Exception exception)
        : base(message, exception)
    { }
}
