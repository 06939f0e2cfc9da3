/*
 * Pairs a connection parameter kind with a string value and turns it into an RP1210 connect
 * parameter whose key is the enum member's name, so IPAddress becomes the key "IPAddress";
 * ToString gives the same pair as "name=value".
 */
using Torronix.ApciPlus.GenericRp1210;

namespace Torronix.ApciPlus.Windows.VocomII
{
    public class ConnectionParameter
    {
        private readonly Parameter parameter;
        private readonly string value;

        public ConnectionParameter(Parameter parameter, string value)
        {
            this.parameter = parameter;
            this.value = value;
        }

        internal Rp1210ConnectParameter Rp1210ConnectParameter
        {
            get
            {
                return new Rp1210ConnectParameter(parameter.ToString(), value);
            }
        }

        public override string ToString()
        {
            return $"{parameter}={value}";
        }

        public enum Parameter
        {
            IPAddress = 0,
            SerialNumber = 1,
            NickName = 2,
        }
    }
}
