/*
 * Reads the vehicle identification from J1939 nodes and reports it as product information. A
 * J1939IdentifyProductMessage stores the reply target and the coordinator and tells the
 * connection. Becoming busy then sends one broadcast VIN request. Each PGN response is decoded as
 * UTF-8 text and turned into a VIN, a chassis identifier, or a make and model, and is told to the
 * reply target as progress. Failures become IdentifyProductErrorMessage, and a completed message
 * returns the actor to idle.
 */
using Akka.Actor;
using System.Text;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939;
using ElvaRo.Core.ActorModel.Messages.Bus.J1939.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Actors.Bus.J1939;

/// <summary>
///     Actor encapsulating the logic to request parameter from an SD over J1939
/// </summary>
internal class J1939ProductIdentifierActor : ProdComActorBase
{
    private readonly ILogService log;

    /// <summary>
    /// One broadcast VIN request that does not stop after the first response. DetectionTimeMs is
    /// static, so it already holds 1500 ms when this instance initializer runs, even though it is
    /// declared further down.
    /// </summary>
    private readonly IReadOnlyList<J1939PgnMessage> parameters =
    [
        new(J1939Definitions.DaGlobalAddress, J1939Definitions.PgnVin, 6, DetectionTimeMs, false, false)
    ];

    private readonly IVinValidator vinValidator;

    private Akka.Actor.IActorRef messengerCoordinatorActor;

    private Akka.Actor.IActorRef replyTo;

    public J1939ProductIdentifierActor(ILogService log, IVinValidator vinValidator)
    {
        ArgumentNullException.ThrowIfNull(log, nameof(log));
        ArgumentNullException.ThrowIfNull(vinValidator, nameof(vinValidator));

        this.log = log;
        this.vinValidator = vinValidator;

        Become(Idle);
    }

    private void Idle()
    {
        this.Receive<J1939IdentifyProductMessage>(this.OnIdentifyProduct);
    }

    /// <summary>
    /// Become runs this method at once, so switching to busy also sends the request. The
    /// coordinator was told the connection just before.
    /// </summary>
    private void Busy()
    {
        var request = new J1939PgnRequestMessage(this.parameters, this.Self);

        this.messengerCoordinatorActor.Tell(request);

        this.Receive<J1939PgnReadoutErroredMessage>(this.OnPgnReadoutErrored);

        this.Receive<J1939PgnResponseProgressMessage>(this.OnPgnResponseProgress);
        this.Receive<J1939PgnCompletedMessage>(this.OnPgnCompleted);
    }

    #region Helpers

    private IdentifyProductResult ProcessReceivedMessage(J1939PgnResponseProgressMessage response)
    {
        // Only the first entry of the response list is used. A missing entry or payload yields a
        // result with no product information.
        var message = response.Response?.FirstOrDefault();
        var result = new IdentifyProductResult();

        if (message is null || message.Response is null)
        {
            return result;
        }

        // The payload bytes are read as UTF-8 text. Blank text ends with the empty result.
        var strResponseData = Encoding.UTF8.GetString(message.Response.Data);
        this.log.Trace($"PGN {message.Pgn} response is {strResponseData}");

        if (string.IsNullOrWhiteSpace(strResponseData))
        {
            return result;
        }

        switch (message.Pgn)
        {
            //   PGN 65259 specifies the Component Identification
            case J1939Definitions.PgnComponentIdentification:
                //Software Identification
                var componentFields = strResponseData.Split('*');
                // Fields are split on '*': for "A*B*C" the make is "A" and the model is "B". Text
                // without '*' makes the second index throw, which OnPgnResponseProgress reports as
                // an error.
                var make = componentFields[0].Trim();
                var model = componentFields[1].Trim();

                var componentProductInformation =
                    new ProductInformation(string.Empty, make, model);
                return new IdentifyProductResult { ProductInformation = componentProductInformation };

            //   PGN 65260 specifies the Vehicle Identification
            case J1939Definitions.PgnVin:

                if (strResponseData == null)
                {
                    return new IdentifyProductResult();
                }

                // A VIN the validator accepts is stored alone, with make and model left empty.
                if (this.vinValidator.TryParse(strResponseData, out var vin))
                {
                    var productInformation = new ProductInformation(vin, string.Empty, string.Empty);
                    return new IdentifyProductResult { ProductInformation = productInformation };
                }

                this.log.Info("invalid vin, using chassis");
                // Text the validator rejects is kept whole as a chassis identifier instead.
                var chassisIdentifier = new ChassisIdentifier(strResponseData);
                var prodInformation = new ProductInformation(chassisIdentifier);

                this.log.Info($"Valid chassis: {chassisIdentifier}");

                return new IdentifyProductResult { ProductInformation = prodInformation };
        }

        // Any other PGN gives the empty result.
        return result;
    }

    #endregion

    #region Processing

    private static readonly TimeSpan DetectionTimeMs = TimeSpan.FromMilliseconds(1500);

    private void OnIdentifyProduct(J1939IdentifyProductMessage message)
    {
        this.replyTo = message.ReplyTo;
        this.messengerCoordinatorActor = message.MessengerCoordinatorActor;

        this.messengerCoordinatorActor.Tell(new J1939ConnectionMessage(message.Connection, this.Self));

        Become(Busy);
    }

    private void OnPgnReadoutErrored(J1939PgnReadoutErroredMessage message)
    {
        // The readout exception is wrapped in IdentifyProductException, and the actor stays busy.
        var exception = new IdentifyProductErrorMessage(new IdentifyProductException(message.Exception),
            message.Progress);
        this.replyTo.Tell(exception);
    }

    private void OnPgnResponseProgress(J1939PgnResponseProgressMessage message)
    {
        try
        {
            // Each progress message produces one reply, even when the result holds no product
            // information.
            var result = this.ProcessReceivedMessage(message);
            this.log.Info($"ProductInformation to be sent:{result.ProductInformation}");
            var response = new J1939IdentifyProductProgressMessage(message.Progress, result);

            this.replyTo.Tell(response);
        }
        catch (Exception e)
        {
            this.log.Error($"Failed to extract Parameter value from the response: {e}");
            var error = new IdentifyProductErrorMessage(new IdentifyProductException(e), message.Progress);
            this.replyTo.Tell(error);
        }
    }

    private void OnPgnCompleted(J1939PgnCompletedMessage message)
    {
        var response = new J1939IdentifyProductCompletedMessage(message.Progress);
        this.replyTo.Tell(response);

        // Returns to idle. A later identify message becomes busy again and so sends the request
        // again.
        Become(Idle);
    }

    #endregion
}
