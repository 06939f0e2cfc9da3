/*
 * Builds a SaeJ1587Timing from a JSON object, starting from SaeJ1587Timing.Default. Each of the
 * three fields is overridden only when its property is present and its text parses.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Torronix.ApciPlus.ApciWrapper.Apci;

namespace ElvaRo.ApciPlus.Domain.JsonConverters
{
    public class SaeJ1587TimingConverter : JsonConverterBase<SaeJ1587Timing>
    {
        protected override SaeJ1587Timing Deserialize(JObject jObject, IReadOnlyList<string> memberNames, Newtonsoft.Json.JsonSerializer serializer)
        {
            var defaultValue = SaeJ1587Timing.Default;
            byte numberOfRetries = defaultValue.NumberOfRetries;
            uint sendTimeout = defaultValue.SendTimeout;
            uint receiveTimeout = defaultValue.ReceiveTimeout;

            // Keys are matched case-sensitively here, unlike in RetrieveEnum. A value like 300 for
            // NumberOfRetries fails byte parsing and keeps the default.
            if (jObject.ContainsKey("NumberOfRetries") &&
                byte.TryParse(jObject["NumberOfRetries"].ToString(), out byte tempNumberOfRetries))
            {
                numberOfRetries = tempNumberOfRetries;
            }

            // Negative or fractional timeouts, such as -5 or 1.5, fail uint parsing and leave the
            // default in place.
            if (jObject.ContainsKey("SendTimeout") &&
                uint.TryParse(jObject["SendTimeout"].ToString(), out uint tempSendTimeout))
            {
                sendTimeout = tempSendTimeout;
            }

            if (jObject.ContainsKey("ReceiveTimeout") &&
                uint.TryParse(jObject["ReceiveTimeout"].ToString(), out uint tempReceiveTimeout))
            {
                receiveTimeout = tempReceiveTimeout;
            }

            return new SaeJ1587Timing(numberOfRetries, sendTimeout, receiveTimeout);
        }
    }
}
