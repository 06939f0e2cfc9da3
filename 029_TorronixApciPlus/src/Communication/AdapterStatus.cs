/*
 * Holds an adapter's availability plus an ordered list of protocols it can serve, filled through
 * AddAvailableProtocol after construction. Clone gives the new instance its own list, so later
 * additions to either side stay separate, though the protocol objects themselves are shared.
 * Equality and hashing cover the availability and the protocols in list order, so two statuses
 * with the same protocols in a different order are unequal.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Communication
{
    internal class AdapterStatus : IAdapterStatus, IEquatable<AdapterStatus>
    {
        private readonly List<IProtocol> _availableProtocols = new();

        internal AdapterStatus(Availability availability)
        {
            Availability = availability;
        }

        private AdapterStatus(AdapterStatus other)
        {
            Availability = other.Availability;
            foreach (var protocol in other._availableProtocols)
            {
                _availableProtocols.Add(protocol);
            }
        }

        public Availability Availability { get; }

        /// <summary>
        /// Returns the live list rather than a copy, so callers can change it directly; Clone is
        /// the way to get a detached list.
        /// </summary>
        public IList<IProtocol> AvailableProtocols => _availableProtocols;

        internal void AddAvailableProtocol(IProtocol protocol)
        {
            _availableProtocols.Add(protocol);
        }

        public IAdapterStatus Clone()
        {
            return new AdapterStatus(this);
        }

        public bool Equals(AdapterStatus other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return
                Availability == other.Availability &&
                _availableProtocols.SequenceEqual(other._availableProtocols);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact type check keeps an instance of a derived class from comparing equal to a
            // base instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((AdapterStatus)obj);
        }

        public override int GetHashCode()
        {
            var hashCode = new HashCode();

            // Mixing in the runtime type keeps the hash consistent with the exact type rule in
            // Equals.
            hashCode.Add(GetType());
            hashCode.Add((int)Availability);
            foreach (var protocol in _availableProtocols)
            {
                hashCode.Add(protocol);
            }

            return hashCode.ToHashCode();
        }
    }
}
