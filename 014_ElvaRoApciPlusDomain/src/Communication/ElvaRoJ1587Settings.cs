/*
 * Provides the J1587 settings for this domain: a shared default built from fixed timing with
 * J1708ModeRaw on, a constructor that takes over another SaeJ1587Settings, and internal helpers
 * that either return a detached copy of the timing or change its values in place. The timing
 * helpers act only when TimingSettings is a SaeJ1587Timing.
 */
using System;

#nullable enable

namespace ElvaRo.ApciPlus.Domain.Communication
{
    public class ElvaRoJ1587Settings : Torronix.ApciPlus.Communication.SaeJ1587Settings
    {
        /// <summary>
        /// Two retries with send and receive timeouts of 1000, used by the private constructor and
        /// as the base fallback in the copying constructor.
        /// </summary>
        private static readonly Torronix.ApciPlus.ApciWrapper.Apci.SaeJ1587Timing defaultTiming = new(numberOfRetries: 2, sendTimeout: 1000, receiveTimeout: 1000);
        /// <summary>
        /// The argument is constructed when the static fields initialize, so Lazy only wraps an
        /// existing instance. Default returns this one object on every access, so SetTiming on it
        /// is seen by every holder.
        /// </summary>
        private static readonly Lazy<ElvaRoJ1587Settings> lazyDefaultElvaRoJ1587Settings = new(new ElvaRoJ1587Settings());

        public static ElvaRoJ1587Settings Default
            => lazyDefaultElvaRoJ1587Settings.Value;

        private ElvaRoJ1587Settings()
            : base(defaultTiming)
        {
            this.J1708ModeRaw = true;
        }

        /// <summary>
        /// The base call falls back to defaultTiming on null, so a null argument reaches
        /// ThrowIfNull and fails there with ArgumentNullException.
        /// </summary>
        internal ElvaRoJ1587Settings(Torronix.ApciPlus.Communication.SaeJ1587Settings saeJ1587Settings)
            : base(saeJ1587Settings?.TimingSettings ?? defaultTiming)
        {
            ArgumentNullException.ThrowIfNull(saeJ1587Settings);
            this.TimingSettings = saeJ1587Settings.TimingSettings;
            this.DsrHandlingInApci = saeJ1587Settings.DsrHandlingInApci;
            this.J1708ModeRaw = saeJ1587Settings.J1708ModeRaw;
        }

        internal Torronix.ApciPlus.ApciWrapper.Apci.SaeJ1587Timing? GetTimingCopy()
        {
            if(this.TimingSettings is Torronix.ApciPlus.ApciWrapper.Apci.SaeJ1587Timing timing)
                return new Torronix.ApciPlus.ApciWrapper.Apci.SaeJ1587Timing(timing.NumberOfRetries, timing.SendTimeout, timing.ReceiveTimeout);

            return null;
        }

        internal void SetTiming(Torronix.ApciPlus.ApciWrapper.Apci.SaeJ1587Timing saeJ1587Timing)
        {
            ArgumentNullException.ThrowIfNull(saeJ1587Timing);
            SetTiming(saeJ1587Timing.NumberOfRetries, saeJ1587Timing.SendTimeout, saeJ1587Timing.ReceiveTimeout);
        }

        /// <summary>
        /// Changes the current timing object in place, and a null argument keeps that value. For
        /// example, retries 2, send 1000 and receive 1000 with SetTiming(null, 500, null) gives 2,
        /// 500, 1000. Returns silently when TimingSettings is not a SaeJ1587Timing.
        /// </summary>
        internal void SetTiming(byte? numberOfRetries, uint? sendTimeout, uint? receiveTimeout)
        {
            if(this.TimingSettings is not Torronix.ApciPlus.ApciWrapper.Apci.SaeJ1587Timing timing)
                return;

            if(numberOfRetries.HasValue)
                timing.NumberOfRetries = numberOfRetries.Value;

            if(sendTimeout.HasValue)
                timing.SendTimeout = sendTimeout.Value;

            if(receiveTimeout.HasValue)
                timing.ReceiveTimeout = receiveTimeout.Value;
        }
    }
}
