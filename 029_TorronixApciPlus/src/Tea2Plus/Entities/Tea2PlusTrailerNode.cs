/*
 * Describes one trailer node by its own physical address and the address of the gateway it sits
 * behind. It also holds identification data and a VIN, filled in later through setters, and a list
 * of exceptions gathered for the node. Equality uses both addresses, while hashing and ToString
 * use the node address alone. TrailerId turns the gateway address into a display label.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class Tea2PlusTrailerNode : ITrailerNode
    {
        public Tea2PlusTrailerNode(ushort gatewayPhysicalAddress, ushort physicalAddress)
        {
            GatewayAddress = gatewayPhysicalAddress;
            Address = physicalAddress;
            Exceptions = new List<Exception>();
        }

        public Tea2PlusTrailerNode(Tea2PlusTrailerNode other)
        {
            Address = other.Address;
            GatewayAddress = other.GatewayAddress;
            // Shares the source's Exceptions list instead of copying it; identification bytes,
            // strings and VIN are not carried over, so a Clone starts with them unset.
            Exceptions = other.Exceptions;
        }

        public override bool Equals(object obj)
        {
            var other = obj as Tea2PlusTrailerNode;
            if (other == null) 
                return false;

            if (!other.Address.Equals(Address))
                return false;

            return other.GatewayAddress.Equals(GatewayAddress);
        }

        public override int GetHashCode()
        {
            // Hashing Address alone stays consistent with Equals, because equal nodes always share
            // an Address.
            return Address.GetHashCode();
        }

        public override string ToString()
        {
            return Address.ToString();
        }

        public object Clone()
        {
            return new Tea2PlusTrailerNode(this);
        }

        public ushort Address { get; }
        public ushort GatewayAddress { get; }
        public byte[] BrakesAndRunningGearTrailerRemoteAddress { get; internal set; }
        public string BrakesAndRunningGearTrailerRemoteAddressString { get; internal set; }
        public byte[] SystemNameOrEngineType { get; internal set; }
        public string SystemNameOrEngineTypeString { get; set; }
        public string TrailerId
        {
            get
            {
                // Labels come in pairs of gateway addresses that step down by 8 per trailer, e.g.
                // 200 or 201 give "Trailer #1" and 192 or 193 give "Trailer #2"; 32 and 235 both
                // map to the tractor gateway, and anything else is "Unknown".
                switch (GatewayAddress)
                {
                    case 200:
                    case 201:
                        {
                            return "Trailer #1";
                        }

                    case 192:
                    case 193:
                        {
                            return "Trailer #2";
                        }

                    case 184:
                    case 185:
                        {
                            return "Trailer #3";
                        }

                    case 176:
                    case 177:
                        {
                            return "Trailer #4";
                        }

                    case 168:
                    case 169:
                        {
                            return "Trailer #5";
                        }

                    case 32:
                    case 235:
                        {
                            return "Tractor gateway";
                        }

                    default:
                        {
                            return "Unknown";
                        }
                }
            }
        }

        public VehicleIdentificationNumber VIN { get; set; }
        public List<Exception> Exceptions { get; set; }
    }
}
