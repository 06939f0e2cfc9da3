/*
 * Represents one diagnostic fault on a TEA2 node. Its identity is a FaultId made of the type, FMI,
 * identifier and node id, and that identity alone decides equality and hashing. The counters,
 * timestamps and diagnostic bytes are carried only as data. A fault can be built from bare
 * identity values, from an APCI FaultCode, or copied from another fault. The FaultCode property
 * converts it back into the APCI form.
 */
using System;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Entities;


namespace Torronix.ApciPlus.Tea2
{
    public class Fault : IFault
    {
        /// <summary>
        /// Fixed at construction; Equals, GetHashCode, NodeId and the IFault Id all read this
        /// single value.
        /// </summary>
        private readonly FaultId faultId;

        /// <summary>
        /// Constructor
        /// </summary>
        public Fault(FaultType faultType, Tea2NodeId nodeId, byte fmi, short identifier)
        {
            // Only the identity fields are set here; counters, times, Make and DiagnosticInfo keep
            // their default values.
            faultId = new FaultId(faultType, fmi, identifier, nodeId);
            this.FaultType = faultType;
            Fmi = fmi;
            Identifier = identifier;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="faultId">contains FaultType, Fmi, Identifier and NodeId.</param>
        /// <param name="nodeId">On which node the fault was found.</param>
        public Fault(FaultId faultId, Tea2NodeId nodeId) : this(faultId.FaultType, nodeId, faultId.Fmi, faultId.Identifier) { }

        /// <summary>
        /// Copies every APCI field; the raw byte type is cast to FaultType, the reverse of the cast
        /// in the FaultCode property.
        /// </summary>
        internal Fault(Tea2NodeId nodeId, FaultCode apcifault)
        {
            // Built from the same values assigned to the properties below, so FaultId and the
            // individual properties agree.
            this.faultId = new FaultId((FaultType)apcifault.Type, apcifault.Fmi, apcifault.Identifier, nodeId);
            this.Fmi = apcifault.Fmi;
            this.FaultType = (FaultType)apcifault.Type;
            this.Identifier = apcifault.Identifier;
            this.CountIncluded = apcifault.CountIncluded;
            this.Counter = apcifault.Counter;
            this.Active = apcifault.Active;
            this.TimesIncluded = apcifault.TimesIncluded;
            this.FirstTime = apcifault.FirstTime;
            this.LastTime = apcifault.LastTime;
            this.FirstYear = apcifault.FirstYear;
            this.FirstMonth = apcifault.FirstMonth;
            this.FirstDay = apcifault.FirstDay;
            this.FirstHour = apcifault.FirstHour;
            this.FirstMinute = apcifault.FirstMinute;
            this.LastYear = apcifault.LastYear;
            this.LastMonth = apcifault.LastMonth;
            this.LastDay = apcifault.LastDay;
            this.LastHour = apcifault.LastHour;
            this.LastMinute = apcifault.LastMinute;
            this.Make = apcifault.Make;
            this.Architecture = apcifault.Architecture;
            this.DiagnosticInfoLength = apcifault.DiagnosticInfoLength;
            this.DiagnosticInfo = apcifault.DiagnosticInfo;
        }


        /// <summary>
        /// Copy Constructor.
        /// </summary>
        public Fault(Fault other)
        {
            // The DiagnosticInfo array reference is shared rather than duplicated. Caption and
            // FmiCaption are not copied, so Clone returns a fault without them.
            this.faultId = other.faultId;
            this.FaultType = other.FaultType;
            this.Fmi = other.Fmi;
            this.Identifier = other.Identifier;
            this.CountIncluded = other.CountIncluded;
            this.Counter = other.Counter;
            this.Active = other.Active;
            this.TimesIncluded = other.TimesIncluded;
            this.FirstTime = other.FirstTime;
            this.LastTime = other.LastTime;
            this.FirstYear = other.FirstYear;
            this.FirstMonth = other.FirstMonth;
            this.FirstDay = other.FirstDay;
            this.FirstHour = other.FirstHour;
            this.FirstMinute = other.FirstMinute;
            this.LastYear = other.LastYear;
            this.LastMonth = other.LastMonth;
            this.LastDay = other.LastDay;
            this.LastHour = other.LastHour;
            this.LastMinute = other.LastMinute;
            this.Make = other.Make;
            this.Architecture = other.Architecture;
            this.DiagnosticInfoLength = other.DiagnosticInfoLength;
            this.DiagnosticInfo = other.DiagnosticInfo;
        }

        /// <summary>
        /// Gets the fault id.
        /// </summary>
        public FaultId FaultId => this.faultId;

        /// <summary>
        /// Gets the fault type.
        /// </summary>
        public FaultType FaultType { get; }

        /// <summary>
        /// Gets the node id.
        /// </summary>
        public Tea2NodeId NodeId => this.faultId.NodeId;

        /// <summary>
        /// Gets the FMI.
        /// </summary>
        public byte Fmi { get; }

        /// <summary>
        /// Exposes the same FaultId through the interface type.
        /// </summary>
        IFaultId IFault.Id => this.faultId;

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public short Identifier { get; }

        public byte CountIncluded { get; }

        public byte Counter { get; }

        public byte Active { get; }

        public byte TimesIncluded { get; }

        public double FirstTime { get; }

        public double LastTime { get; }

        public byte FirstYear { get; }

        public byte FirstMonth { get; }

        public byte FirstDay { get; }

        public byte FirstHour { get; }

        public byte FirstMinute { get; }

        public byte LastYear { get; }

        public byte LastMonth { get; }

        public byte LastDay { get; }

        public byte LastHour { get; }

        public byte LastMinute { get; }

        public string Make { get; }

        public byte Architecture { get; }

        public byte DiagnosticInfoLength { get; }

        public byte[] DiagnosticInfo { get; }

        /// <summary>
        /// Settable and not part of identity, FaultCode or the copy constructor.
        /// </summary>
        public string Caption { get; set; }

        public string FmiCaption { get; set; }

        /// <summary>
        /// Each read builds a new FaultCode from the current properties; Caption and FmiCaption are
        /// not included.
        /// </summary>
        public FaultCode FaultCode
        {
            get
            {
                return new FaultCode()
                {
                    Active = this.Active,
                    Architecture = this.Architecture,
                    Counter = this.Counter,
                    CountIncluded = this.CountIncluded,
                    DiagnosticInfo = this.DiagnosticInfo,
                    DiagnosticInfoLength = this.DiagnosticInfoLength,
                    FirstDay = this.FirstDay,
                    FirstHour = this.FirstHour,
                    FirstMinute = this.FirstMinute,
                    FirstMonth = this.FirstMonth,
                    FirstTime = this.FirstTime,
                    FirstYear = this.FirstYear,
                    Fmi = this.Fmi,
                    Identifier = this.Identifier,
                    LastDay = this.LastDay,
                    LastHour = this.LastHour,
                    LastMinute = this.LastMinute,
                    LastMonth = this.LastMonth,
                    LastTime = this.LastTime,
                    LastYear = this.LastYear,
                    Make = this.Make,
                    TimesIncluded = this.TimesIncluded,
                    Type = (byte)this.FaultType
                };
            }
        }

        /// <summary>
        /// Copy this fault
        /// </summary>
        public object Clone() => new Fault(this);

        /// <summary>
        /// Checks if two faulst are the same.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Routes through the typed overload, so null or any non-Fault object compares unequal.
            return Equals(obj as Fault);
        }

        /// <summary>
        /// Checks if two faulst are the same.
        /// </summary>
        public bool Equals(Fault? other)
        {
            if (other == null) { return false; }

            // Two faults with the same FaultId are equal even when their counters, times or
            // captions differ, as decided by FaultId's own Equals.
            return this.faultId.Equals(other.faultId);
        }

        /// <summary>
        /// Returns hashcode
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the FaultId only, which keeps it consistent with Equals for dictionary and
            // set use.
            return this.faultId.GetHashCode();
        }
    }
}
