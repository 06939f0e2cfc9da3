/*
 * Declares a calculator that turns password high and low bytes, with encryption data, into
 * encrypted bytes.
 */
namespace Torronix.ApciPlus.ApciPorted
{
    public interface ITea2EncryptedLoginCalculator
    {
        void CalculateEncryptedLogin(
            byte passwordHigh, byte passwordLow, byte[] encryptionData,
            out byte encryptedPasswordHigh, out byte encryptedPasswordLow );
    }
}
