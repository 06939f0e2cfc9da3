// STAND-IN. The encrypted login is an ECU security algorithm; no file of the project shows it, and
// it is not to be invented or recalled. This class therefore refuses every calculation, and Login
// reports APCI_ENCRYPTED_LOGIN_NOT_SUPPORTED for a unit that asks for an encrypted login.
using System;

namespace Torronix.ApciPlus.ApciPorted
{
    public class Tea2EncryptedLoginCalculator : ITea2EncryptedLoginCalculator
    {
        public void CalculateEncryptedLogin(
            byte passwordHigh, byte passwordLow, byte[] encryptionData,
            out byte encryptedPasswordHigh, out byte encryptedPasswordLow )
        {
            throw new NotSupportedException("The encrypted login algorithm is not available.");
        }
    }
}
