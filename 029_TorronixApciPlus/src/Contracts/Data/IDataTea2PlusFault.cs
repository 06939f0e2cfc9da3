using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Contracts.Data
{
    /// <summary>General information about a fault.</summary>
    public interface IDataTea2PlusFault
    {
        /// <summary>Id equal to the doid.</summary>
        string Doid { get; }

        /// <summary>The Diagnostic Trouble Code representation.</summary>
        Dtc Dtc { get; }
    }
}
