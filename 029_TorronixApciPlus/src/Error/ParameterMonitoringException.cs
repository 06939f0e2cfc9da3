/*
 * Wraps a failure while monitoring a parameter, keeping the parameter and a time value. The
 * message uses parameter.Id, so a null parameter throws during construction.
 */
using System;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
    public class ParameterMonitoringException : Exception
    {
        internal ParameterMonitoringException(IParameter parameter, Exception error, long time)
            : base(CreateMsg(parameter.Id), error)
        {
            Parameter = parameter;
            Time = time;
        }

        private static string CreateMsg(IParameterId id)
        {
            return string.Format("Error for parameter {0}.", id);
        }

        public IParameter Parameter { get; private set; }

        public long Time { get; private set; }
    }
}
