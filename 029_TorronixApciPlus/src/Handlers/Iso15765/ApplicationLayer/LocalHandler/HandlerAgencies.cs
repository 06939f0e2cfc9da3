using System.Text;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

/// <summary>
/// Class used to manage the <see cref="Agency">Agencies</see>.
/// <br />Known Agencies are stored in a queue according to their first enqueuement.
/// </summary>
/// <remarks>
/// <para>
/// Performance comments:
/// Some decent locking strategy might increase performance slightly if that would prove to be needed.
/// One could wonder how much the added complexity is worth even for a modest performance improvement.
/// </para>
/// </remarks>
class HandlerAgencies : IDisposable
{
    private readonly Lock _syncObject = new();

    public readonly AutoResetEvent QueueChanged = new(false);

    private readonly Agency functionalAgency = new();
    private readonly IDictionary<ushort, Agency> physicalAgencies = new Dictionary<ushort, Agency>();
    private readonly List<Agency> agencyQueue = [];
    private static readonly PrivateLog log = new(typeof(HandlerAgencies));

    /// <summary>
    /// Book an <see cref="Agency"/>.
    /// </summary>
    public WaitHandle? Book(TAType taType, ushort ta, int priority, uint durationMs, out int context)
    {
        var waitHandle = GetAgency(taType, ta).Book(priority, durationMs, out context);
        if (waitHandle != null)
        {
            MoveEmptyAgenciesToEndOfQueue();
            SetQueueChanged();
        }

        return waitHandle;
    }

    private void SetQueueChanged()
    {
        QueueChanged.Set();
    }

    /// <summary>Empty agencies are moved to the end of the queue.</summary>
    private void MoveEmptyAgenciesToEndOfQueue()
    {
        using (_syncObject.EnterScope())
        {
            foreach (Agency agency in agencyQueue.Where(a => a.Count == 0).ToList())
            {
                agencyQueue.Remove(agency);
                agencyQueue.Add(agency);
            }
        }
    }

    /// <summary>
    /// Cancel booking on an <see cref="Agency"/> by context.
    /// </summary>
    public void Cancel(TAType taType, ushort ta, int context)
    {
        GetAgency(taType, ta).Cancel(context);
        SetQueueChanged();
    }

    private void WriteAgencyQueueToLogIfDebug()
    {
#if DEBUG
        WriteAgencyQueueToLog();
#endif
    }

    private void WriteAgencyQueueToLog()
    {
        using (_syncObject.EnterScope())
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("HandlerAgencies:");
            int i = 0;
            foreach (Agency agency in NonEmptyAgencies.ToList())
            {
                if (i++ == 0)
                {
                    sb.AppendLine();
                }

                sb.Append("  ");
                if (agency == functionalAgency)
                {
                    sb.AppendFormat("Functional {0}", agency);
                }
                else
                {
                    Agency localAgency = agency;
                    var physicalAgency = physicalAgencies.Single(p => p.Value == localAgency);
                    sb.AppendFormat("Physical 0x{0:x2} {1}", physicalAgency.Key, agency);
                }
            }

            if (i == 0)
            {
                sb.Append(" <empty>");
            }

            log.Trace(sb.ToString());
        }
    }

    private IEnumerable<Agency> NonEmptyAgencies
    {
        get
        {
            List<Agency> agencies;

            using (_syncObject.EnterScope())
            {
                // Locks prevents concurrent read/change of list
                agencies = agencyQueue.ToList();
            }

            // Remove empty agencies from the list, this is not thread protected.
            return agencies.Where(a => a.Count > 0);
        }
    }

    /// <summary>
    /// Let second faze handshake check if access is granted.
    /// </summary>
    public Agency.AccessGrantResult GrantAccess(TAType taType, ushort ta)
    {
        WriteAgencyQueueToLogIfDebug();

        Agency agency = GetAgency(taType, ta);
        Agency.AccessGrantResult access = agency.GrantAccess();
        if (!access.IsGranted)
        {
            return access;
        }

        // At this point wait to see if availability is denied: a functional request waits for the physical channels
        // ahead of it, a physical request for the functional channel.
        return taType == TAType.Functional
            ? CheckIfPhysicalBeforeInQueue(agency, access)
            : CheckIfFunctionalBeforeInQueue(agency, access);
    }

    /// <summary>
    /// Check if any physical channel is before the given <paramref name="agency"/>
    /// </summary>
    private Agency.AccessGrantResult CheckIfPhysicalBeforeInQueue(Agency agency, Agency.AccessGrantResult grant)
    {
        using (_syncObject.EnterScope())
        {
            using (log.TraceMethod(nameof(CheckIfPhysicalBeforeInQueue)))
            {
                var firstInLine = NextInLine;
                if (firstInLine == null || firstInLine == agency)
                {
                    return grant;
                }

                var physicalAgency = physicalAgencies.Single(a => a.Value == firstInLine);
                log.Debug("Physical channel 0x{0:x2} is before in queue.", physicalAgency.Key);
                return new Agency.AccessGrantResult(1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Check if functional channel is before the given <paramref name="agency"/>
    /// </summary>
    private Agency.AccessGrantResult CheckIfFunctionalBeforeInQueue(Agency agency, Agency.AccessGrantResult grant)
    {
        using (_syncObject.EnterScope())
        {
            using (log.TraceMethod(nameof(CheckIfFunctionalBeforeInQueue)))
            {
                var nonEmptyAgencies = NonEmptyAgencies.ToList();
                if (!nonEmptyAgencies.Contains(functionalAgency) ||
                    agency.MaxPriority > functionalAgency.MaxPriority ||
                    HasSamePrioAndIsBeforeFunctional(agency, nonEmptyAgencies))
                {
                    return grant;
                }

                log.Debug("Functional channel is before in queue.");
                return new Agency.AccessGrantResult(1, 1, 1);
            }
        }
    }

    /// <returns>True if equal priorities, and the given agency is
    /// before the functional agency among the given agencies.</returns>
    private bool HasSamePrioAndIsBeforeFunctional(Agency agency, List<Agency> nonEmptyAgencies)
    {
        return agency.MaxPriority == functionalAgency.MaxPriority &&
               nonEmptyAgencies.Contains(agency) &&
               nonEmptyAgencies.IndexOf(agency) < nonEmptyAgencies.IndexOf(functionalAgency);
    }

    /// <summary>
    /// Send thank you to agency who knows how to get to the next in line...
    /// </summary>
    public void ThankYou(TAType taType, ushort ta)
    {
        using (_syncObject.EnterScope())
        {
            Agency agency = GetAgency(taType, ta);
            agency.ThankYou();
            MoveToEndOfQueue(agency);
        }
    }

    /// <summary>
    /// Notify given physical agency and waiting one
    /// </summary>
    public void NotifyPhysical(ushort ta)
    {
        Agency agency = GetAgency(TAType.Physical, ta);
        log.Trace("Notifying agencies (physical 0x{0:x2} released) ...", ta);
        NotifyAgencies(agency);
    }

    /// <summary>
    /// Notify functional agency and waiting one
    /// </summary>
    public void NotifyFunctional()
    {
        log.Trace("Notifying agencies (functional released) ...");
        NotifyAgencies(functionalAgency);
    }

    private void NotifyAgencies(Agency concernedAgency)
    {
        using (_syncObject.EnterScope())
        {
            var nextInLine = NextInLine;
            if (nextInLine == null)
            {
                // Nobody is waiting...
                return;
            }

            NotifyAgency(nextInLine);
            if (concernedAgency != nextInLine)
            {
                // Concerned agency isn't next in line, and needs notification as well
                NotifyAgency(concernedAgency);
            }
        }
    }

    private void NotifyAgency(Agency? agency)
    {
        if (agency == null)
        {
            return;
        }

        if (IsFunctionalAgency(agency))
        {
            log.Trace("Notifying functional agency.");
        }
        else
        {
            log.Trace("Notifying agency 0x{0:x2}.", physicalAgencies.Single(p => p.Value == agency).Key);
        }

        agency.Notify();
    }

    private bool IsFunctionalAgency(Agency agency)
    {
        return agency == functionalAgency;
    }

    private Agency? NextInLine
    {
        get
        {
            var elements = NonEmptyAgencies.ToList();
            if (elements.Count == 0)
            {
                return null;
            }

            var maxPriority = elements.Max(a => a.MaxPriority);

            return elements.FirstOrDefault(a => a.MaxPriority == maxPriority);
        }
    }

    /// <summary>
    /// Return number of currently booked agencies.
    /// </summary>
    public int Count
    {
        get
        {
            List<Agency> queueAsList;

            using (_syncObject.EnterScope())
            {
                // Locks prevent concurrent read/change of list
                queueAsList = agencyQueue.ToList();
            }

            // Count non zero agencies, not thread protected.
            return queueAsList.Count(a => a.Count > 0);
        }
    }

    private void MoveToEndOfQueue(Agency agency)
    {
        log.Trace("Moving agency to end of queue ...");
        agencyQueue.Remove(agency);
        agencyQueue.Add(agency);
        WriteAgencyQueueToLogIfDebug();
    }

    private Agency GetAgency(TAType taType, ushort ta)
    {
        using (_syncObject.EnterScope())
        {
            if (taType == TAType.Functional)
            {
                if (!agencyQueue.Contains(functionalAgency))
                {
                    // First time functional it is added to the end of the queue ...
                    agencyQueue.Add(functionalAgency);
                }

                return functionalAgency;
            }

            // Physical
            if (!physicalAgencies.TryGetValue(ta, out var agency))
            {
                agency = new Agency();
                physicalAgencies.Add(ta, agency);
                agencyQueue.Add(agency);
            }

            return agency;
        }
    }

    public void Dispose()
    {
        QueueChanged.Dispose();
    }
}
