/*
 * Captures the fields of a DoIP vehicle identification response together with the address it came
 * from. Status and PowerMode are filled in later from inside the assembly. Equality and hashing
 * use the Eid, logical address, VIN, Gid and sync status. The IP address, status, power mode and
 * further-action byte are ignored.
 */
using System;
using System.Net;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    internal class DoipEntity : IDoipEntity
    {
        private readonly byte? synchronized;

        internal DoipEntity(VehicleIdentificationResponse message, IPAddress ipAddress)
        {
            Ip = ipAddress;
            Eid = message.Eid;
            LogicalAddress = message.LogicalAddress;
            FurtherActionRequired = message.FurtherActionRequired;
            Gid = message.Gid;
            // The sync status may be absent, and is kept as a nullable byte.
            synchronized = message.SyncStatus;
            Vin = message.Vin;
        }

        public string Vin { get; }

        public Eid Eid { get; }

        public Gid Gid { get; }

        public ushort LogicalAddress { get; }

        public byte FurtherActionRequired { get; }

        public byte? Synchronized => synchronized;

        public IPAddress Ip { get; }

        public EntityStatus Status { get; internal set; }

        public DiagnosticPowerMode? PowerMode { get; internal set; }

        /// <summary>
        /// Both sync statuses must have a value and match. Two distinct instances whose sync status
        /// is null are therefore never equal.
        /// </summary>
        public bool Equals(DoipEntity other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // FurtherActionRequired takes no part in equality, as in GetHashCode.
            return Equals(other.Eid, Eid)
                   && other.LogicalAddress == LogicalAddress
                   && Vin.Equals(other.Vin)
                   && Equals(other.Gid, Gid)
                   && synchronized.HasValue && other.synchronized.HasValue && synchronized.Value == other.synchronized.Value;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact DoipEntity type, so an instance of a derived type never compares
            // equal.
            if (obj.GetType() != typeof (DoipEntity)) return false;
            return Equals((DoipEntity) obj);
        }

        /// <summary>
        /// The hash leaves out FurtherActionRequired, so equal entities that differ only in that
        /// field get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Wraps on overflow while mixing each field with multiplier 397.
            unchecked
            {
                int hashCode = (Eid != null ? Eid.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ LogicalAddress.GetHashCode();
                hashCode = (hashCode*397) ^ (Gid != null ? Gid.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ Vin.GetHashCode();
                // A missing sync status contributes 0.
                hashCode = (hashCode*397) ^ (synchronized?? 0);
                return hashCode;
            }
        }
    }
}
