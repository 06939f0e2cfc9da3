using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Rp1210.Api
{
    /// <summary>
    /// RP1210 API return values under the names the UWA implementations use; the values are those
    /// of <see cref="ErrorCodes"/>.
    /// </summary>
    internal static class Rp1210Api
    {
        public const short RP1210_API_ERR_NONE = (short)ErrorCodes.NO_ERROR;
    }
}
