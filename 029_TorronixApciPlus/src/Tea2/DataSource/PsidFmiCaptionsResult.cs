/*
 * Caption results keyed by a PSID and FMI pair, each mapping to both captions. PsidFmiTuple and
 * PsidFmiCaption override Equals and GetHashCode. As a result, two separately built instances with
 * the same contents act as the same key or value. The PsidFmiCaption constructor rejects null
 * captions through Check.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public class PsidFmiCaptionsResult : CaptionResultsBase<PsidFmiTuple, PsidFmiCaption>
    {
        public PsidFmiCaptionsResult(List<Exception> errors, Dictionary<PsidFmiTuple, PsidFmiCaption> captions)
            : base(errors, captions)
        {
            
        }

        public override IDictionary<PsidFmiTuple, PsidFmiCaption> Captions
        {
            get { return captions; }
        }

    }

    public class PsidFmiCaption
    {
        public string PsidCaption { get; set; }

        public string FmiCaption { get; set; }

        public PsidFmiCaption(string psidCaption, string fmiCaption)
        {
            Check.NotNull.Require(Log, psidCaption, "psidCaption");
            // A null FMI caption would break Equals and GetHashCode, so it is rejected here.
            Check.NotNull.Require(Log, fmiCaption, "fmiCaption");

            PsidCaption = psidCaption;
            FmiCaption = fmiCaption;
        }

        public override bool Equals(object obj)
        {
            var other = obj as PsidFmiCaption;
            if (other == null) return false;

            // Compares by ordinal string equality, so case matters: "Low" and "low" differ.
            return FmiCaption.Equals(other.FmiCaption) && PsidCaption.Equals(other.PsidCaption);
        }

        public override int GetHashCode()
        {
            // Equal captions give equal hashes. Swapping the two strings also gives the same hash,
            // which Equals then tells apart.
            return PsidCaption.GetHashCode() ^ FmiCaption.GetHashCode();
        }

        private static readonly BothLogs Log = new BothLogs(new DoubleLog(typeof (PsidFmiCaption)));
    }

    public class PsidFmiTuple
    {
        public Int16 PSID { get; set; }

        public byte FMI { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as PsidFmiTuple;
            if (other == null) return false;

            return PSID == other.PSID && FMI == other.FMI;
        }

        public override int GetHashCode()
        {
            // The Int16 and the byte are widened to int before the XOR. For example, PSID 5 with
            // FMI 3 gives 6, and so does PSID 6 with FMI 0; Equals separates such collisions.
            return PSID ^ FMI;
        }

        public override string ToString()
        {
            return string.Format("PSID: {0}, FMI:{1}", PSID, FMI);
        }
    }

}
