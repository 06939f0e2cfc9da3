/*
 * Holds an ECU hardware description: its maximum reset times and whether DoIP is supported.
 */
using System;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class Hardware : IHardware
    {
        /// <summary>
        /// Read and written through MaximumResetTimesConverter. It is null until assigned.
        /// </summary>
        [JsonConverter(typeof(MaximumResetTimesConverter))]
        public IMaximumResetTimes MaximumResetTimes { get; set; } = null!;

        public bool IsDoipSupported { get; set; }
    }
}
