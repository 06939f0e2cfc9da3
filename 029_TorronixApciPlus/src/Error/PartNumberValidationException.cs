/*
 * A string validation error for part numbers. It passes the label "part number" to the base and
 * exposes the inherited value as PartNumber.
 */
namespace Torronix.ApciPlus.Error
{
    public class PartNumberValidationException : StringValueValidationException
    {
        public string PartNumber
        {
            get
            {
                return value;
            }
        }

        internal PartNumberValidationException(string partNumber) : base("part number", partNumber)
        {
        }
    }
}
