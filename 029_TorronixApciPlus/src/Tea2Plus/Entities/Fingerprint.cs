/*
 * Models a 17-byte fingerprint record: two header bytes, then a seven-character Latin-1 tester
 * identity padded with spaces, then the date as eight digits in the form yyyyMMdd. The public
 * constructors validate the identity and build the record through DataRecordBuilder. The
 * properties decode slices of that record, and each setter rebuilds the whole record using the
 * other field's current value. A static tester id, shared by all callers, lets
 * GetGlobalFingerprint create a fingerprint dated now. Equality covers both the DID list and the
 * record bytes, and the hash code is computed once and cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using static Torronix.ApciPlus.Checking.Check;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public sealed class Fingerprint : IFingerprint, IEquatable<Fingerprint>
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(Fingerprint)));
        /// <summary>
        /// Stays null until SetGlobalTesterId is called; shared by every caller in the process.
        /// </summary>
        private static string? globalTesterId = null;
        private byte[] dataRecord;
        /// <summary>
        /// Filled on the first GetHashCode call and reused after that.
        /// </summary>
        private int? storedHashCode;

        private readonly List<DataIdentifier> dids = new List<DataIdentifier>();

        public Fingerprint(DateTime date, string testerIdentity)
        {
            ValidateTesterIdentity(testerIdentity);
            DataRecordBuilder(testerIdentity, date);
        }

        public Fingerprint(string testerIdentity) : this(DateTime.Now, testerIdentity)
        {
        }

        /// <summary>
        /// Takes an existing record without checking the identity length or the array size;
        /// TesterIdentity, Date and SecurityAccessLevel assume the 17-byte layout.
        /// </summary>
        internal Fingerprint(byte[] dataRecord)
        {
            DataRecord = dataRecord;
        }

        public override string ToString()
        {
            var client = TesterIdentity;
            return $"{client} {Date.ToString()}";
        }

        private void DataRecordBuilder(string testerIdentity, DateTime date)
        {
            // The second header byte is the one SecurityAccessLevel reads, so fingerprints built
            // here report level 0.
            byte[] header = {
                0x11,
                0x00
            };
            var testerIdBytes = Encoding.Latin1.GetBytes(testerIdentity ?? string.Empty);
            // Pads to seven bytes: "AB" becomes "AB" followed by five spaces, and a null or empty
            // identity becomes seven spaces.
            testerIdBytes = FillTesterIdentityBytesIfMissing(testerIdBytes);
            // Only the calendar date is stored, not the time of day, so Date later returns
            // midnight of that day.
            var dateIdBytes = Encoding.Latin1.GetBytes(date.ToString("yyyyMMdd"));

            var dataList = new List<byte>(header);
            dataList.AddRange(testerIdBytes);
            dataList.AddRange(dateIdBytes);
            this.DataRecord = dataList.ToArray();
        }

        private static void ValidateTesterIdentity(string testerIdentity)
        {
            // Null and empty identities pass this check; only an identity longer than seven
            // characters is rejected.
            if (!string.IsNullOrEmpty(testerIdentity) && testerIdentity.Length > 7)
            {
                throw log.Error(new ArgumentException("Tester identity is longer than 7 characters."));
            }
        }

        private static byte[] FillTesterIdentityBytesIfMissing(byte[] testerIdentityBytes)
        {
            const int max = 7;
            var length = max - testerIdentityBytes.Length;
            var resultList = testerIdentityBytes.ToList();
            for (int j = 0; j < length; j++)
            {
                resultList.Add(0x20); //' ' space
            }

            return resultList.ToArray();
        }

        public String TesterIdentity
        {
            get
            {
                try
                {
                    // Returns the padded form, with trailing spaces included.
                    return Encoding.Latin1.GetString(this.DataRecord, 2, 7);
                }
                catch (Exception e)
                {
                    throw log.Error(e);
                }
            }
            set
            {
                ValidateTesterIdentity(value);
                // The rebuild uses the current Date, so changing the identity keeps the stored
                // day.
                DataRecordBuilder(value, this.Date);
            }
        }
        public DateTime Date
        {
            get
            {
                try
                {
                    var year = Encoding.Latin1.GetString(this.DataRecord, 9, 4);
                    var month = Encoding.Latin1.GetString(this.DataRecord, 13, 2);
                    var day = Encoding.Latin1.GetString(this.DataRecord, 15, 2);
                    // Reassembles the digits as yyyy-MM-dd before parsing; a malformed record
                    // raises FormatException, which the catch below reports with the eight raw
                    // date bytes.
                    return DateTime.Parse($"{year}-{month}-{day}");
                }
                catch (FormatException e)
                {
                    var badData = this.DataRecord.Skip(9).Take(8).ToArray();
                    throw log.Error(new InvalidFingerprintDateException("Invalid date.", e, badData));
                }
                catch (Exception e)
                {
                    throw log.Error(e);
                }
            }
            set
            {
                // Reuses the padded identity as read back; it is already seven characters, so
                // padding leaves it unchanged.
                DataRecordBuilder(this.TesterIdentity, value);
            }
        }

        public byte[] Data
        {
            get
            {
                try
                {
                    // Bytes 2 to 16, that is the identity followed by the date, without the
                    // header.
                    return DataRecord.Skip(2).Take(15).ToArray();
                }
                catch (Exception e)
                {
                    throw log.Error(e);
                }
            }
        }

        public SecurityAccessLevel SecurityAccessLevel
        {
            get
            {
                var level = default(SecurityAccessLevel);
                try
                {
                    var byteLevel = DataRecord[1];
                    if (!IsSecurityAccessLevelValid(byteLevel))
                    {
                        throw new AccessLevelNotSupportedException(byteLevel);
                    }

                    level = (SecurityAccessLevel)byteLevel;
                }
                catch (Exception e)
                {
                    throw log.Error(e);
                }
                return level;
            }
        }

        /// <summary>
        /// Level 0 is accepted even when the enum does not define it; any other byte must be a
        /// defined SecurityAccessLevel value.
        /// </summary>
        private static bool IsSecurityAccessLevelValid(byte securityLevel)
        {
            if(securityLevel == 0)
            {
                return true;
            }
            return Enum.IsDefined((SecurityAccessLevel)(int)securityLevel);
        }

        internal IList<DataIdentifier> Dids => this.dids;

        internal IList<DataIdentifier> ValidateDids()
        {
            // Checks through Ensure that the list is not empty and that each entry is one of the
            // two DIDs accepted by IsValidFingerprintDid.
            Ensure(log, this.dids.Count > 0, nameof(this.Dids), $"List of DIDs is empty.");
            foreach (DataIdentifier did in this.dids)
            {
                Ensure(log, IsValidFingerprintDid(did), nameof(this.Dids), "Invalid fingerprint DID (0x{0:x4}).", (ushort)did);
            }
            return this.dids;
        }

        internal static bool IsValidFingerprintDid(DataIdentifier did)
        {
            return did == DataIdentifier.applicationDataFingerprint
                 || did == DataIdentifier.applicationSoftwareFingerprint;
        }

        internal byte[] DataRecord
        {
            get
            {
                return this.dataRecord;
            }
            set
            {
                this.dataRecord = HashCodeHelper.Guard(this.storedHashCode, value);
            }
        }

        public static void SetGlobalTesterId(string testerId)
        {
            globalTesterId = testerId;
        }
        public static Fingerprint? GetGlobalFingerprint()
        {
            // Builds a new fingerprint dated now on each call. SetGlobalTesterId does no
            // validation, so an id longer than seven characters makes this call throw in the
            // constructor.
            if(!(globalTesterId is null))
            {
                return new Fingerprint(globalTesterId);
            }
            return null;
        }

        public bool Equals(Fingerprint? other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Both the order of the DIDs and every record byte must match.
            return this.dids.SequenceEqual(other.dids)
                && this.dataRecord.SequenceEqual(other.dataRecord);
        }

        public override bool Equals(object? obj)
        {
            // Calls the typed Equals on the other object with this one as the argument; null or a
            // different type gives false.
            return (obj as Fingerprint)?.Equals(this) == true;
        }

        public override int GetHashCode()
        {
            // Cached after the first call, so the result reflects dids and dataRecord as they were
            // at that moment.
            return this.storedHashCode ??= HashCode.Combine(
                this.dids.ToArray().GetListHashCode(),
                this.dataRecord.GetByteArrayHashCode());
        }
    }
}
