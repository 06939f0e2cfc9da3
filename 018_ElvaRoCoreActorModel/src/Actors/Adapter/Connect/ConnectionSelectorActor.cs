/*
 * Chooses which connections an adapter should use from the entries in a SelectConnectionMessage,
 * and reports the result to the message's ReplyTo actor. In Idle the actor accepts a request and
 * switches to Busy while it builds the list. It then replies with a progress message, followed by
 * either a completion message carrying the chosen connections or an error. It keeps the first
 * J1587 entry, one ISO 15765 CAN entry that carries the first ISO 13400 entry, every J1939 entry
 * and every SOVD entry.
 */
using Akka.Actor;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.Connect;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Adapter.Connect;

internal class ConnectionSelectorActor : ProdComActorBase
{
    /// <summary>
    /// Together these pick out the CAN entry that is handed as vendor information to a J1939
    /// connection on channel 2.
    /// </summary>
    private const uint Speed250K = 250000;
    private const int Channel2 = 2;

    public ConnectionSelectorActor()
    {
        // Requests are only handled in Idle, so the actor must start there.
        Become(Idle);
    }

    private void Idle()
    {
        Receive<SelectConnectionMessage>(Selecting);
    }

    /// <summary>
    /// Succeeded and Errored both switch straight back to Idle, so the actor accepts the next
    /// selection request.
    /// </summary>
    private void Succeeded()
    {
        Become(Idle);
    }
    
    private void Errored()
    {
        Become(Idle);
    }

    private void Busy()
    {
        // Busy state, do not process messages to ensure only single threaded access
    }

    /// <summary>
    /// Returns the vendor CAN entry only for channel 2; for example, a J1939 connection on channel
    /// 1 gets null even when a matching vendor entry exists.
    /// </summary>
    private static IIso15765CanConnectionInformation? GetVendorConnectionInformation(uint channel,
        IIso15765CanConnectionInformation? iso15765ConnectionInformation)
    {
        if (channel == Channel2 && iso15765ConnectionInformation is not null)
        {
            return iso15765ConnectionInformation;
        }

        return null;
    }

    private void Selecting(SelectConnectionMessage message)
    {
        // One progress object is shared by every reply for this request and is marked errored or
        // completed before the final reply.
        var progress = new SingleProgress();
        Become(Busy);

        // Null or empty input gets an error reply right away, without the earlier progress
        // message, and the actor goes back to Idle.
        if (message.ConnectionInformations is null || !message.ConnectionInformations.Any())
        {
            progress.MarkAsErrored();
            message.ReplyTo.Tell(new ErroredMessage(new NoArchitectureFoundException(message.Adapter), progress));
            Become(Idle);
            return;
        }

        // The requester always sees this progress message before the final result.
        message.ReplyTo.Tell(new SelectConnectionProgressMessage(progress));

        List<IConnectionInformation> selectedConnections = [];
        var availableIcTypes = new List<uint>();

        // Only the first J1587 entry is kept; it is flagged as high-speed capable when the adapter
        // is an IVocom2Adapter.
        var selectedJ1587 = message.ConnectionInformations
            .OfType<IJ1587ConnectionInformation>()
            .Select(ci => new J1587ConnectionInformation
            {
                ConnectionMode = ci.ConnectionMode,
                Protocol = ci.Protocol,
                InternetConnectivity = message.InternetConnectivity,
                IsHighSpeedSupported = message.Adapter is IVocom2Adapter,
            })
            .FirstOrDefault();

        if (selectedJ1587 is not null)
        {
            selectedConnections.Add(selectedJ1587);
        }

        var selectedIso13400 = message.ConnectionInformations
            .OfType<IIso13400ConnectionInformation>()
            .FirstOrDefault();

        // The highest speed wins, and the lower channel breaks a tie: entries at (500000, channel
        // 1), (500000, channel 2) and (250000, channel 2) give the 500000 entry on channel 1.
        var selectedIso15975 = message.ConnectionInformations
            .OfType<IIso15765CanConnectionInformation>()
            .OrderByDescending(ci => ci.Speed)
            .ThenBy(ci => ci.Channel)
            .Select(ci => new Iso15765CanConnectionInformation
            {
                CanIds = ci.CanIds,
                Channel = ci.Channel,
                ConnectionMode = ci.ConnectionMode,
                Protocol = ci.Protocol,
                Speed = ci.Speed,
                IsDoipSupported = selectedIso13400 is not null,
                InternetConnectivity = message.InternetConnectivity,
                Iso13400ConnectionInformation = selectedIso13400,
            })
            .FirstOrDefault();

        if (selectedIso15975 is not null)
        {
            selectedConnections.Add(selectedIso15975);
            availableIcTypes.Add(selectedIso15975.Channel);
        }

        // The entry must run at 250K on channel 2 and list the ExternalBus id among its CanIds;
        // the first such entry in input order is used.
        var vendorConnectionInformation = message.ConnectionInformations
            .OfType<IIso15765CanConnectionInformation>()
            .FirstOrDefault(i => i is { Speed: Speed250K, Channel: Channel2 } && i.CanIds
                .Any(result => result == ApciPlusWrapper.Domain.TorronixCanIds.ExternalBus));

        // Unlike CAN, every J1939 entry is kept, ordered by speed descending and then by channel.
        var selectedJ1939ConnectionInformation = message.ConnectionInformations
            .OfType<IJ1939ConnectionInformation>()
            .OrderByDescending(ci => ci.Speed)
            .ThenBy(ci => ci.Channel)
            .Select(ci => new J1939ConnectionInformation
            {
                Channel = ci.Channel,
                ConnectionMode = ci.ConnectionMode,
                Protocol = ci.Protocol,
                Speed = ci.Speed,
                InternetConnectivity = message.InternetConnectivity,
                VendorConnectionInformation = GetVendorConnectionInformation(ci.Channel, vendorConnectionInformation)
            })
            .ToList();

        if (selectedJ1939ConnectionInformation is not null)
        {
            selectedConnections.AddRange(selectedJ1939ConnectionInformation);
        }

        // The query is deferred, so it is evaluated by IsNullOrEmpty and again by AddRange.
        var selectedSovdConnectionInformations = message.ConnectionInformations
            .OfType<ISovdConnectionInformation>()
            .Select(ci => new SovdConnectionInformation(ci.ChassisIdentifier, ci.IpAddress, ci.AccessUrl)
            {
                ConnectionMode = ci.ConnectionMode,
                InternetConnectivity = message.InternetConnectivity,
            });

        if (!selectedSovdConnectionInformations.IsNullOrEmpty())
        {
            selectedConnections.AddRange(selectedSovdConnectionInformations);
        }

        // This fires when no protocol produced an entry. For example, input holding only ISO 13400
        // entries ends here, because those entries are only attached to a selected CAN connection.
        if (selectedConnections.Count == 0)
        {
            progress.MarkAsErrored();
            var errorMessage = new ErroredMessage(new NoArchitectureFoundException(message.Adapter), progress);
            message.ReplyTo.Tell(errorMessage);
            Become(Errored);
            return;
        }

        // The completion list is ordered J1587, CAN, J1939, then SOVD.
        Become(Succeeded);
        progress.MarkAsCompleted();
        message.ReplyTo.Tell(new SelectConnectionCompletedMessage(progress, selectedConnections));
    }
}
