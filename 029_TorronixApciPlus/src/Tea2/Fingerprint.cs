/*
 * Represents a tester fingerprint as a tester identity of up to seven characters plus a date,
 * built either from caller values or from a raw APCI fingerprint. Instances built by a caller hold
 * the date directly. Instances made from a raw fingerprint keep the date undecoded, decode it the
 * first time Date is read and cache the result. GetFingerPrint goes the other way and packs the
 * year and day into bytes, while Data renders the identity and date as a fixed-width Latin-1
 * record. Equality and hashing both read Date, so they throw for a raw fingerprint whose date
 * cannot be decoded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.Async;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2
{
    public class Fingerprint : IFingerprint
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog("Fingerprint"));

        /// <summary>
        /// Null only for an instance made from a raw fingerprint, until Date first decodes it.
        /// </summary>
        private DateTime? date;
        private string testerIdentity;
        private FingerprintType? fingerprintType;
        private byte? identificator;
        /// <summary>
        /// Set only by the internal constructors. The public constructors leave it unset and never
        /// need it, because they always set date.
        /// </summary>
        private ApciWrapper.Apci.Fingerprint fingerprint;

        public Fingerprint(string testerIdentity, DateTime date)
        {
            this.date = date;
            ValidateTesterIdentity(testerIdentity);
            this.testerIdentity = testerIdentity;
        }

        public Fingerprint(string testerIdentity) : this(testerIdentity, DateTime.Now)
        {
        }

        internal Fingerprint(ApciWrapper.Apci.Fingerprint fingerprint, FingerprintType fingerprintType, byte? identificator)
        {
            this.fingerprint = fingerprint;
            this.fingerprintType = fingerprintType;
            this.identificator = identificator;
            // The identity is taken from the raw value without ValidateTesterIdentity, so it is
            // not held to the seven-character limit.
            testerIdentity = fingerprint.Value;
        }

        internal Fingerprint(ApciWrapper.Apci.Fingerprint fingerprint, FingerprintType fingerprintType) : this(fingerprint, fingerprintType, null)
        {
        }

        private static void ValidateTesterIdentity(string testerIdentity)
        {
            // Null and empty identities are accepted. Data later encodes a null identity as empty
            // and pads it to seven spaces.
            if (string.IsNullOrEmpty(testerIdentity))
            {
                return;
            }

            if (testerIdentity.Length > 7)
            {
                throw log.Error(new ArgumentException("Tester identity is longer than 7 characters."));
            }
        }

        internal static bool IsVaidApciFingerprint(ApciWrapper.Apci.Fingerprint fingerprint)
        {
            // Accepts raw months 1 to 12 and raw day values 1 to 123. The day is the stored value
            // that Date divides by four, so 123 decodes to (123 + 3) / 4 = 31.
            return fingerprint.Month > 0 && fingerprint.Month < 13 && fingerprint.Day > 0 && fingerprint.Day < 124;
        }

        private byte[] FillTesterIdentityBytesIfMissing(byte[] testerIdentityBytes)
        {
            var testerIdentityBytesList = testerIdentityBytes.ToList();
            // Pads with spaces up to seven bytes. For input of seven or more bytes the count is
            // zero or negative, so the loop does not run and the bytes pass through unchanged.
            int numberOfMissingBytes = 7 - testerIdentityBytes.Length;
            for (int i = 0; i < numberOfMissingBytes; i++)
            {
                testerIdentityBytesList.Add((byte)32);
            }

            return testerIdentityBytesList.ToArray();
        }

        internal Torronix.ApciPlus.ApciWrapper.Apci.Fingerprint GetFingerPrint()
        {
            // For an instance built from a raw fingerprint whose Date has never been read, this
            // yields the default DateTime, and its year 1 fails the range check below.
            var validDate = date.GetValueOrDefault();
            // The span 1985 to 2240 is exactly the set of years whose offset from 1985 fits in a
            // byte: 2240 gives 255.
            Check.InRange.Require(
                log,
                validDate.Year >= 1985 && validDate.Year <= 2240,
                "Date.Year",
                validDate.Year,
                "Invalid value for Date.Year.");

            // Example: 2020-03-15 becomes Year 35, Month 3, Day 60.
            return new ApciWrapper.Apci.Fingerprint()
            {
                Value = testerIdentity,
                Year = (byte)(validDate.Year - 1985),
                Day = (byte)(validDate.Day * 4),
                Month = (byte)(validDate.Month),
            };
        }

        public string TesterIdentity
        {
            get
            {
                return testerIdentity;
            }
            set
            {
                ValidateTesterIdentity(value);
                testerIdentity = value;
            }
        }

        public DateTime Date
        {
            get
            {
                try
                {
                    if (date == null)
                    {
                        // Reverses the packing with a round-up division: raw day 60 gives 15, and
                        // so do raw values 57 to 59. Invalid combinations, such as month 0 or 31
                        // April, make the DateTime constructor throw.
                        DateTime datetime = new DateTime(fingerprint.Year + 1985, fingerprint.Month, (fingerprint.Day + 3) / 4);
                        date = datetime;
                    }
                }
                catch (ArgumentOutOfRangeException fe)
                {

                    string fingerprintYear = Convert.ToString(fingerprint.Year + 1985);
                    string fingerprintMonth = Convert.ToString(fingerprint.Month);
                    string fingerprintDay = Convert.ToString((fingerprint.Day + 3) / 4);
                    // The exception carries the decoded year, month and day as concatenated
                    // Latin-1 digits. For example, year 2020, month 2 and day 30 give the bytes of
                    // "2020230".
                    List<byte> list = new List<byte>();
                    list.AddRange(Encoding.Latin1.GetBytes(fingerprintYear));
                    list.AddRange(Encoding.Latin1.GetBytes(fingerprintMonth));
                    list.AddRange(Encoding.Latin1.GetBytes(fingerprintDay));
                    throw log.Error(new InvalidFingerprintDateException("Invalid date.", fe, list.ToArray()));
                }
                catch (Exception e)
                {
                    throw log.Error(e);
                }

                return date.Value;
            }
            set
            {
                date = value;
            }
        }

        public FingerprintType? FingerprintType
        {
            get
            {
                return this.fingerprintType;
            }
        }

        public byte? Identificator
        {
            get
            {
                return this.identificator;
            }
        }

        public byte[] Data
        {
            get
            {
                try
                {
                    // Reads Date rather than the field, so a raw fingerprint is decoded here and
                    // an invalid date surfaces as an exception from this property.
                    return DataRecordBuilder(testerIdentity, Date);
                }
                catch (Exception e)
                {
                    throw log.Error(e);
                }
            }
        }

        private byte[] DataRecordBuilder(string testerIdentity, DateTime date)
        {
            List<byte> bytesToReturn = new List<byte>();
            byte[] testerIdentityBytes = Encoding.Latin1.GetBytes(testerIdentity ?? string.Empty);
            testerIdentityBytes = this.FillTesterIdentityBytesIfMissing(testerIdentityBytes);

            // The record is the seven padded identity bytes followed by eight date digits. For
            // example, "AB" on 2020-03-15 gives "AB     20200315", which is 15 bytes. An identity
            // longer than seven bytes makes the record longer.
            byte[] dateBytes = Encoding.Latin1.GetBytes(date.ToString("yyyyMMdd"));
            bytesToReturn.AddRange(testerIdentityBytes);
            bytesToReturn.AddRange(dateBytes);

            return bytesToReturn.ToArray();
        }

        /// <summary>
        /// Uses the same four fields as Equals, with the date decoded through Date in both.
        /// </summary>
        public override int GetHashCode()
        {
            // Each step multiplies the running hash by 397 before XOR-ing in the next field, so
            // the position of a value affects the result.
            return (((FingerprintType.GetHashCode() * 397) ^ Identificator.GetHashCode()) * 397 ^ (testerIdentity != null ? testerIdentity.GetHashCode() : 0)) * 397 ^ Date.GetHashCode();
        }

        public bool Equals(Fingerprint other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Type and identificator are compared as raw fields, but the date is compared after
            // decoding through Date. Two raw fingerprints whose day values differ but round to the
            // same day therefore compare equal.
            return fingerprintType.Equals(other.fingerprintType) && identificator.Equals(other.identificator) && string.Equals(testerIdentity, other.testerIdentity) && Date.Equals(other.Date);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact type match, so an instance of a derived type never equals a
            // Fingerprint through this overload.
            if (obj.GetType() != typeof(Fingerprint))
            {
                return false;
            }

            return Equals((Fingerprint)obj);
        }
    }
}
