/*
 * Accepts a VIN candidate only if exactly 17 characters remain after every '*' is removed and the
 * ends are trimmed; otherwise it fails and the output is empty.
 */
using System;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Core.Services;

internal class VinValidator : IVinValidator
{
    private const int PgnVinMessageLength = 17;

    public bool TryParse(string value, out string vin)
    {
        vin = string.Empty;
        value = value?.Replace("*", string.Empty)?.Trim();
        bool isValid = !string.IsNullOrWhiteSpace(value) && value.Length == PgnVinMessageLength;

        if (isValid)
        {
            vin = value.Substring(0, PgnVinMessageLength);
        }

        return isValid;
    }
}
