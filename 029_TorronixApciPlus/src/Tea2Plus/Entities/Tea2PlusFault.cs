using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Identifies a fault for Tea2Plus nodes.
    /// </summary>
    public class Tea2PlusFault : IFaultEx, Torronix.ApciPlus.Contracts.Data.IDataTea2PlusFault
    {
        /// <summary>
        /// Holds the node and DTC pair; equality, hashing and ToString all start from this id.
        /// </summary>
        private Tea2PlusFaultId id;

        /// <summary>
        /// Create a fault with a nodeId and a Dtc
        /// </summary>
        /// <param name="nodeId">The node id</param>
        /// <param name="dtc">The standardized DTC</param>
        /// <param name="dtcStatus">The DTC status byte</param>
        public Tea2PlusFault(Tea2PlusNodeId nodeId, Dtc dtc, DtcStatusByte dtcStatus)
        {
            this.id = new Tea2PlusFaultId(nodeId, dtc);
            this.DtcStatusByte = dtcStatus;
            FailureComponent = null;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other">The other instance</param>
        public Tea2PlusFault(Tea2PlusFault other)
        {
            // The id struct is copied by value. The caption dictionary reference is shared with
            // the source, so edits to its entries show in both faults. Snapshots, extended data
            // and the failure component go through their own Clone or copy constructor.
            this.id = other.id;
            this.DtcStatusByte = other.DtcStatusByte;
            this.DtcStatusByteCaptions = other.DtcStatusByteCaptions;
            this.DtcFailureTypeByteTranslatedTexts = other.DtcFailureTypeByteTranslatedTexts;
            this.DtcStatusByteCaptionsAreTextsTranslated = other.DtcStatusByteCaptionsAreTextsTranslated;
            this.FailureTypeByteTranslatedTextsAreTextsTranslated = other.FailureTypeByteTranslatedTextsAreTextsTranslated;
            this.Snapshots = other.Snapshots?.Clone();
            this.ExtendedDatas = other.ExtendedDatas?.Clone();
            FailureComponent = null;
            if (other.FailureComponent != null)
            {
                FailureComponent = new FailureComponentData(other.FailureComponent);
            }
        }

        /// <summary>
        /// Implementation of <see cref="object.Equals(object)" />
        /// </summary>
        public override bool Equals(object obj)
        {
            // Anything that is not a Tea2PlusFault, including null, reaches the typed overload as
            // null and yields false.
            return Equals(obj as Tea2PlusFault);
        }

        /// <summary>
        /// Determines whether this fault equals another fault
        /// </summary>
        /// <param name="other"> The other instance</param>
        /// <returns>true if the objects are equal</returns>
        public bool Equals(Tea2PlusFault other)
        {
            // Equal only when id, status byte, snapshots, extended data, failure component, status
            // captions and failure-type text all match. A fault with the same DTC but a different
            // status byte is a different value.
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            if (!this.id.Equals(other.id))
            {
                return false;
            }

            if (!this.DtcStatusByte.Equals(other.DtcStatusByte))
            {
                return false;
            }

            if (!EqualsWithNull(this.Snapshots, other.Snapshots))
            {
                return false;
            }

            if (!EqualsWithNull(this.ExtendedDatas, other.ExtendedDatas))
            {
                return false;
            }

            if (!EqualsWithNull(this.FailureComponent, other.FailureComponent))
            {
                return false;
            }

            // Captions are compared as an ordered sequence of key/value pairs, so dictionaries
            // holding the same entries in a different enumeration order can count as unequal.
            if (!SequenceEqualsWithNull(this.DtcStatusByteCaptions, other.DtcStatusByteCaptions))
            {
                return false;
            }

            if (!EqualsWithNull(this.DtcFailureTypeByteTranslatedTexts, other.DtcFailureTypeByteTranslatedTexts))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null equals only null; otherwise the left object's own Equals decides, which for the
        /// failure-type string is a value comparison.
        /// </summary>
        private static bool EqualsWithNull(object object1, object object2)
        {
            if (object1 == null)
            {
                return object2 == null;
            }

            return object1.Equals(object2);
        }

        private static bool SequenceEqualsWithNull<T>(IEnumerable<T> object1, IEnumerable<T> object2) 
        {
            if (object1 == null)
            {
                return object2 == null;
            }

            return object1.SequenceEqual(object2);
        }


        /// <summary>
        /// Implementation of <see cref="object.GetHashCode" />
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes only the id. Equal faults always share an id, so this stays consistent with
            // Equals, and changing the status byte or attached data does not move the fault within
            // a hash set.
            return id.GetHashCode();
        }

        /// <summary>
        /// Implementation of <see cref="object.ToString" />
        /// </summary>
        public override string ToString()
        {
            return id.ToString();
        }

        /// <summary>
        /// Gets the Id
        /// </summary>
        Architecture.Entities.IFaultId Architecture.Entities.IFault.Id
        {
            get
            {
                // Boxes the struct id; each call returns a separate boxed copy.
                return (Architecture.Entities.IFaultId)this.Id;
            }
        }

        /// <summary>
        /// Gets the Id
        /// </summary>
        public Tea2PlusFaultId Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Gets the NodeId
        /// </summary>
        public Tea2PlusNodeId NodeId
        {
            get
            {
                return id.NodeId;
            }
        }

        /// <summary>
        /// Gets the DTC
        /// </summary>
        public Dtc Dtc
        {
            get
            {
                return id.Dtc;
            }
        }

        /// <summary>
        /// Gets or sets the DTC status
        /// </summary>
        public DtcStatusByte DtcStatusByte
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the status
        /// </summary>
        public Status Status
        {
            // Checked in priority order. A set TestFailed bit makes the fault Active whatever the
            // other bits say. The inactive and verified-OK tests exclude each other, so their
            // order does not change the result. A byte with only TestNotCompletedSinceLastClear
            // set matches none of them and gives Undefined.
            get
            {
                if (this.IsActive)
                {
                    return Status.Active;
                }

                if (this.IsUnidentified)
                {
                    return Status.Unidentified;
                }

                if (this.IsInactive)
                {
                    return Status.Inactive;
                }

                if (this.IsVerifiedOK)
                {
                    return Status.VerifiedOK;
                }

                return Status.Undefined;
            }
        }

        /// <summary>
        /// Verified OK needs TestFailed, ConfirmedDtc, TestNotCompletedSinceLastClear and
        /// TestFailedSinceLastClear all clear; other bits are not looked at. A status byte with no
        /// bits set gives true.
        /// </summary>
        private bool IsVerifiedOK
        {
            get
            {
                if (this.IsActive)
                {
                    return false;
                }

                /* 
                 * For Vida, all bits of the DTC status byte need not be considered.
                 *
                 *                | OK  | ins-rec | ins-heal | act | confirmed | unident 
                 * test failed          0      0s        0s       1   1           u - ignored in test below
                 * w-m-i-ind            0      -         -        0   0           - 
                 * confirmedDTC         0      -         -        0   1           -
                 * notCompl-SLC         -      1         1        -   -           0
                 * test failed since LC -      1         1        -   -           0
                */
                return !TestDtcStatusBit(DtcStatusByte.TestFailed) &&
                       !TestDtcStatusBit(DtcStatusByte.ConfirmedDtc) &&
                       !TestDtcStatusBit(DtcStatusByte.TestNotCompletedSinceLastClear) &&
                       !TestDtcStatusBit(DtcStatusByte.TestFailedSinceLastClear);
            }
        }

        private bool IsActive
        {
            get
            {
                return TestDtcStatusBit(DtcStatusByte.TestFailed);
            }
        }

        private bool IsInactive
        {
            get
            {
                // Recent and healed never hold together, because recent needs ConfirmedDtc set and
                // healed needs it clear.
                return IsInactiveRecent || IsInactiveHealed;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the fault is inactive and healed.
        /// </summary>
        public bool IsInactiveHealed
        {
            // Healed means it failed at some point since the last clear but is neither failing now
            // nor confirmed.
            get
            {
                /*
                 *             | OK  | ins-rec | ins-heal | act | confirmed | unident 
                 * test failed 0      0s         1s       0   u               - ignored in the tests below
                 * conf        0      -          -        x   0               -
                 * failed-SLC  -      -          1        -   -               -
                */
                return !TestDtcStatusBit(DtcStatusByte.TestFailed) &&
                       !TestDtcStatusBit(DtcStatusByte.ConfirmedDtc) &&
                       TestDtcStatusBit(DtcStatusByte.TestFailedSinceLastClear);
            }
        }

        public bool IsInactiveRecent
        {
            // Recent means confirmed but not failing on the current test; TestFailedSinceLastClear
            // is not consulted.
            get
            {
                /*
                 *             | OK  | ins-rec | ins-heal | act | confirmed | unident 
                 * test failed 0      0s        1s        0     -           -
                 * conf        0      0s        -         x     1           -
                 * failed-SLC  -      -         -         -     -           0
                 */
                return !TestDtcStatusBit(DtcStatusByte.TestFailed) &&
                       TestDtcStatusBit(DtcStatusByte.ConfirmedDtc);
            }
        }

        private bool IsUnidentified
        {
            get
            {
                /*
                 *            | OK  | ins-rec | ins-heal | act | confirmed | unident
                 * test failed y      y         y          x     -           1
                */
                return false;
            }
        }

        private bool TestDtcStatusBit(DtcStatusByte status)
        {
            // True when any bit of the given mask is set, so a combined mask passes if just one of
            // its flags is present.
            return ((this.DtcStatusByte & status) != 0);
        }

        /// <summary>
        /// Implementation of <see cref="IDtcInformation.Doid"/>
        /// </summary>
        public string Doid
        {
            get
            {
                // Null when no failure component is attached; Caption behaves the same way.
                return this.FailureComponent?.Doid;
            }
        }

        /// <summary>
        /// Implementation of <see cref="IDtcInformation.CaptionAreTextsTranslated"/>
        /// </summary>
        public bool CaptionAreTextsTranslated
        {
            get
            {
                // Reads as false rather than throwing when no failure component is attached.
                return FailureComponent != null && FailureComponent.AreTextsTranslated;
            }

            internal set
            {
                FailureComponent.AreTextsTranslated = value;
            }
        }

        /// <summary>
        /// Implementation of <see cref="IDtcInformation.Caption"/>
        /// </summary>
        public string Caption
        {
            get
            {
                return FailureComponent?.Caption;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the texts of <see cref="DtcFailureTypeByteTranslatedTexts"/> are translated.
        /// </summary>
        public bool FailureTypeByteTranslatedTextsAreTextsTranslated
        {
            get;
            internal set;
        }

        /// <summary>
        /// Implementation of <see cref="IDtcInformation.DtcFailureTypeByteTranslatedTexts"/>
        /// </summary>
        public string DtcFailureTypeByteTranslatedTexts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the texts of <see cref="DtcStatusByteCaptions"/> are texts or IDs
        /// </summary>
        public bool DtcStatusByteCaptionsAreTextsTranslated
        {
            get;
            internal set;
        }

        /// <summary>
        /// Implementation of <see cref="IDtcInformation.DtcStatusByteCaptions"/>
        /// </summary>
        public IDictionary<DtcStatusByte, string> DtcStatusByteCaptions
        {
            get;
            set;
        }

        public IDictionary<DtcStatusByte, string> ActiveDtcStatusFlags
        {
            get
            {
                // Keeps only captions whose flag is set in the current status byte. The result is
                // a new dictionary, so edits to it do not reach DtcStatusByteCaptions.
                return DtcStatusByteCaptions.Where(p => (this.DtcStatusByte & p.Key) != 0).ToDictionary(p => p.Key, p => p.Value);
            }
        }

        /// <summary>
        /// Gets or sets the snapshot data which is the pure Dtc snapshot data
        /// </summary>
        public Snapshots Snapshots
        {
            get;
            internal set;
        }

        ISnapshots IFaultEx.Snapshots => this.Snapshots;

        /// <summary>
        /// Gets or sets the extended data which is the pure Dtc extended data
        /// </summary>
        public ExtendedDatas ExtendedDatas
        {
            get;
            internal set;
        }

        public object Clone()
        {
            // Always produces a Tea2PlusFault, also when called on a derived instance; members a
            // subclass adds are not carried over.
            return new Tea2PlusFault(this);
        }

        /// <summary>
        /// Gets or sets the failure component
        /// </summary>
        internal FailureComponentData FailureComponent
        {
            get;
            set;
        }

    }
}
