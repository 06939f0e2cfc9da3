/*
 * A serializable container that groups three lists of Apci parameter records; the constructor
 * starts each list empty, though the public setters can still replace them.
 */
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    [Serializable]
    public class Tea2DatabaseMsw_Server
    {
        /// <summary>
        /// Initializing here lets callers add items straight away without first assigning the
        /// lists.
        /// </summary>
        public Tea2DatabaseMsw_Server()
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
