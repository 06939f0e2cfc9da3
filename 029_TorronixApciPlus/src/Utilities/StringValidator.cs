/*
 * Makes a string printable by replacing each control character with its code in brackets.
 */
using System.Text;

namespace Torronix.ApciPlus.Utilities
{
    internal static class StringValidator
    {

        public static string MakePrint(string value)
        {
            StringBuilder t = new StringBuilder();

            foreach(char c in value)
            {
                // The cast keeps the low eight bits, so a tab becomes [0x09].
                if (char.IsControl(c))
                    t.Append(string.Format("[0x{0:X2}]", (byte)c));
                else
                    t.Append(c);
            }
            return t.ToString();
        }
    }
}
