/*
 * Summarises resends for one service. ISO 15765 resends are the difference between the end and
 * start channel counters, or 0 if either is null. Execute requests beyond the first are added on
 * top.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

    internal class ServiceStatistics
    {
        internal ServiceStatistics(IIso15765ChannelStatistics iso15765Start, IIso15765ChannelStatistics iso15765End, long executeRequestCount)
        {   
            if (iso15765Start != null && iso15765End != null)
            {
                NumberOfIso15765Resends = iso15765End.NumberOfResends - iso15765Start.NumberOfResends;
            }
            else
            {
                NumberOfIso15765Resends = 0;
            }
            NumberOfExecuteService = executeRequestCount;
        }

        public long NumberOfIso15765Resends { private set; get; }

        public long NumberOfExecuteService { private set; get; }

        /// <summary>
        /// For example, 3 execute requests and resend counters going from 3 to 7 give 2 + 4 = 6;
        /// zero requests add nothing.
        /// </summary>
        public long TotalNumberOfResends => (this.NumberOfExecuteService > 0 ? this.NumberOfExecuteService-1 : 0) + this.NumberOfIso15765Resends;
    }
}
