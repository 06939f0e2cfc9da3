/*
 * Adapts the IDebugLog interface onto a PrivateLog created with the given tag, mapping Info to
 * State and wrapping each error text in a new Exception.
 */
using System;

using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Vocom2Rp1210Client
{
    public class NetDebugLog : IDebugLog
    {
        private readonly PrivateLog log;

        public NetDebugLog(string tag)
        {
            log = new PrivateLog(tag);
        }

        public void Info(string msg)
        {
            log.State(msg);
        }

        public void Error(string msg)
        {
            log.Error(new Exception(msg));
        }

        public void Warn(string msg)
        {
            log.Warn(msg);
        }
    }
}
