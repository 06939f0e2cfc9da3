/*
 * Adds an unsigned progress value to the base response contract.
 */
namespace ElvaRo.ApciPlusWrapper.Commands;

public interface IProgressResponse : IResponse
{
    uint Progress { get; }
}
