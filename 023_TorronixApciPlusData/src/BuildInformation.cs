/*
 * Serializable record of a build ID, MSW part number and SHA string.
 */
using System;

namespace Torronix.ApciPlus.Data
{
    [Serializable]
    public class BuildInformation
    {
        public string BuildID { get; set; }
        public string MswPartNumber { get; set; }
        public string SHA { get; set; }
    }
}
