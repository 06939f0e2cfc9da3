/*
 * Result flag telling whether the login status is unknown.
 */
namespace Torronix.ApciPlus.Architecture.Results
{
    public interface ISetEcuNormalModeResults
    {
        bool LoginStatusUnknown { get; }
    }
}
