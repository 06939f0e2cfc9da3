/*
 * Four license failure reasons, implicitly numbered 0 to 3 in declared order.
 */
namespace Torronix.ApciPlus.Error
{
    public enum PrvExceptionReason
    {
        ErrorRetrievingLicense, LicenseNotFound, LicenseNotvalid, LicenseHasExpired
    }
}
