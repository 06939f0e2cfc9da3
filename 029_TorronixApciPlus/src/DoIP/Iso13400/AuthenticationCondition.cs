/*
 * Internal three-way choice of when authentication is required.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400
{
    enum AuthenticationCondition
    {
        OnlyAtReservedOem,
        Always,
        Never
    }
}
