/*
 * Internal hooks that override random values and expose the login object.
 */
namespace Torronix.ApciPlus.Tools;

interface IApciPlusAuthorizationInternal
{
    void OverrideRandom(string r);
    void OverrideRandomForBackend(string pwd);

    ApciPlusLogin ApciPlusLogin { get; }
}
