using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Tea2 data of one main software (its .bin piece in the cache folder).
    /// </summary>
    [Serializable]
    public class Tea2DatabaseMsw
    {
        public Tea2DatabaseMsw()
        {
            MswParameters = new List<Apci_MswParameter>();
            CoupledParameters = new List<Apci_CoupledParameter>();
            SwAdditionals = new List<Apci_SwAdditional>();
        }

        public List<Apci_MswParameter> MswParameters { get; set; }
        public List<Apci_CoupledParameter> CoupledParameters { get; set; }
        public List<Apci_SwAdditional> SwAdditionals { get; set; }
    }
}
