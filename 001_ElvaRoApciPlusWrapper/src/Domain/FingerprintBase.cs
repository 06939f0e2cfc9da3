/*
 * Builds a seven-character tester identity from a partner id made of two letters and an even count
 * of digits, ten characters at most. The letters are copied as they are, each two-digit pair
 * becomes one character through a fixed offset, and the remaining positions are filled with
 * spaces. An id that fails validation yields an empty string rather than an exception.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public abstract class FingerprintBase
{
    protected static string GenerateTesterIdentity(string partnerId)
    {
        if (!IsValidPartnerId(partnerId))
        {
            return string.Empty;
        }

        var inputLength = partnerId.Length;
        var inputArray = partnerId.ToCharArray();
        var testerIdArray = new char[7];
        testerIdArray[0] = inputArray[0];
        testerIdArray[1] = inputArray[1];

        var count = 0;
        // Example: "AB1234" gives pairs 12 and 34; 12+27=39 becomes 72 ('H') and 34+27=61 becomes
        // 94 ('^'), so the result is "AB", 'H', '^' and three spaces.
        for (var i = 0; i < (inputLength - 2) / 2; i++)
        {
            var indexStart = (2 * i) + 2;
            var positionValue = int.Parse(partnerId.Substring(indexStart, 2));
            count = i + 2;
            testerIdArray[count] = Convert.ToChar(AddOffset(positionValue + 27));
        }

        // count holds the last filled index, so padding starts right after it; for a
        // four-character id count is 2 and positions 3 to 6 become spaces.
        for (var i = count + 1; i < testerIdArray.Length; i++)
        {
            testerIdArray[i] = Convert.ToChar(32);
        }

        return new string(testerIdArray);
    }

    private static int AddOffset(int value)
    {
        // Inputs here range from 27 to 126; values below 94 land on 60 to 126, and the rest land
        // on 254 to 286.
        if (value < 94)
        {
            value += 33;
        }
        else if (value >= 94)
        {
            value += 160;
        }

        return value;
    }

    private static bool IsValidPartnerId(string partnerId)
    {
        // Check if the input is null or empty
        if (string.IsNullOrWhiteSpace(partnerId))
        {
            return false;
        }

        // Ensure the first two characters are letters
        if (partnerId.Length < 2 || !char.IsLetter(partnerId[0]) || !char.IsLetter(partnerId[1]))
        {
            return false;
        }

        if (partnerId.Contains(' '))
        {
            return false;
        }

        var partnerIdSubString = partnerId.Substring(2);
        foreach (var c in partnerIdSubString)
        {
            if (!char.IsDigit(c))
            {
                return false;
            }
        }

        // Check for valid length and even number of the last part
        if (partnerId.Length < 4)
        {
            return false;
        }

        if (partnerId.Length % 2 != 0)
        {
            return false;
        }

        // Ten characters allow at most four digit pairs, which together with the two letters fit
        // the seven-character array.
        if (partnerId.Length > 10)
        {
            return false;
        }

        return true;
    }
}
