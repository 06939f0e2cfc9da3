/*
 * Define-by-identifier request. The constructor fixes the sub-function and records are collected
 * in order. CompleteMessage appends the dynamic DID big-endian, followed by each record's own
 * bytes.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.DynamicallyDefineDataIdentifier
{
    public class ByIdentifierRequestParams : BaseDynamicDidRequestParams
    {
        protected List<IdentifierRecord> records;

        public ByIdentifierRequestParams()
        {
            subFunction = DynamicallyDefineDataIdentifierSubFunction.defineByIdentifier;
            records = new List<IdentifierRecord>();
        }

        /// <summary>
        /// Returns the record that is already stored in the list, so filling it in afterwards
        /// changes what GetMessage sends.
        /// </summary>
        public IdentifierRecord Add()
        {
            IdentifierRecord rec = new IdentifierRecord();
            records.Add(rec);

            return rec;
        }

        public void Add(IdentifierRecord rec)
        {
            records.Add(rec);
        }

        public IList<IdentifierRecord> IdentifierRecords
        {
            get
            {
                // A read-only view over the live list: callers see later additions but cannot
                // change the list through it.
                return records.AsReadOnly();
            }
        }

        public void ClearRecords()
        {
            records.Clear();
        }

        protected override void CompleteMessage(List<byte> message)
        {
            // Big-endian order: DID 0xF201 adds 0xF2 and then 0x01.
            message.Add((byte)(dynamicalDid >> 8));
            message.Add((byte)(dynamicalDid & 0x00FF));
            // Records are written in the order they were added; with no records, only the DID
            // follows.
            foreach (IdentifierRecord record in records)
            {
                record.CompleteMessage(message);
            }
        }
    }
}
