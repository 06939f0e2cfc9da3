/*
 * Progress response with a nullable flag for an unknown login status.
 */
namespace ElvaRo.ApciPlusWrapper.Commands.SetEcuNormalMode.Tea2;

public interface ITea2SetEcuNormalModeResponse : IProgressResponse
{
    bool? LoginStatusUnknown { get; }
}
