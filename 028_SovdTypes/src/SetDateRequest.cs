using System = global::System;

namespace Sovd.Types {
    
    using global::Newtonsoft.Json;
    
    
    /// <summary>
    /// Payload describing an update of the vehicle's date
    /// </summary>
    public class SetDateRequest
    {
        /// <summary>
        /// Starts empty rather than null; no date format is checked here.
        /// </summary>
        public string Date { get; set; } = string.Empty;
    }
    
}
