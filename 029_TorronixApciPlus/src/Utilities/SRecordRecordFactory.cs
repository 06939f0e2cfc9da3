using System;

namespace Torronix.ApciPlus.Utilities
{
    internal static class SRecordRecordFactory
    {
        /// <summary>
        /// Returns null for a blank line. For data lines, lastRecord itself is returned when it
        /// absorbs the line, so the result is not always a new object.
        /// </summary>
        public static IHexRecord CreateInstance(string record, LargeBinaryDataStorage binDataStorage, IHexRecord lastRecord)
        {
            switch (GetRecordType(record))
            {
                case 0: return new SHeaderRecord(record);
                case 1:        // 16-bit address data record
                case 2:        // 24-bit address data record
                case 3:        // 32-bit address data record

                    if (lastRecord != null && lastRecord.TryAdd(record))
                        return lastRecord; // Reuse last record. It's faster!
                    else
                        return new SDataRecord(record, binDataStorage);

                case 5:        // 16-bit address count record
                case 6:        // 24-bit address count record
                    return new SCountRecord(record);

                case 7:        // 32-bit address eof record
                case 8:        // 24-bit address eof record
                case 9:        // 16-bit address eof record
                    return new SEofRecord(record);

                // 10 is no S-record type; GetRecordType returns it only for blank input.
                case 10:
                    // Empty record, just take next one
                    return null;

                default:
                    throw new ArgumentOutOfRangeException("Unknown record type.");
            }
        }

        private static byte GetRecordType(string record)
        {
            // Lower-case input is accepted. Only the second character sets the type, and types
            // without a case below throw.
            string rec = record.ToUpper();

            // Check if we have an empty string
            if (string.IsNullOrEmpty(rec.Trim()))
                return 10;

            if (rec[0] != 'S')
                throw new ArgumentException("The record is not motorola SRecord.");

            byte type;
            if (byte.TryParse(rec.Substring(1, 1), out type))
                return type;

            throw new ArgumentException("Unknown character in record type.");
        }
    }
}
