/*
 * Drives routing activation on one DoIP TCP connection until a response outside the retried cases
 * arrives, authentication fails, or Stop is called. A static registry keeps one current activator
 * per connection, and starting a new one stops the old. The constructor sends the first request.
 * Routing responses then end the process, schedule a retry on a one-shot timer, or start
 * seed-and-key authentication, whose successful finish schedules a retry. Every handler, the timer
 * callback and Stop take syncObject and check isStopped first, so no handler or timer sends
 * anything after Stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torronix.ApciPlus.DoIP.Iso13400;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;
using Torronix.ApciPlus.Tea2Plus;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    internal class RoutingActivator
    {
        /// <summary>
        /// Guards Activators, which maps each connection to its current activator. A stopped
        /// activator stays in the map until a later Start for the same connection replaces it.
        /// </summary>
        private static readonly Lock _lockActivators = new();
        private static readonly Dictionary<IIso13400Tcp, RoutingActivator> Activators = new();
        private readonly AuthenticationCondition authenticationCondition;
        private readonly IIso13400Tcp iso13400Tcp;
        private readonly Lock syncObject = new();
        /// <summary>
        /// Begins as the caller's type and is switched to CentralSecurity after a
        /// DeniedMissingAuthentication response, so every later request uses it.
        /// </summary>
        private RoutingActivationType routingActivationType;
        private bool isStopped;
        private Timer timer;

        private const int InitialRetryIntervalMs = 100;
        private const int MaxNoOfInitialRetries = 100;
        private const int LongerRetryIntervalMs = 2000;
        /// <summary>
        /// Counts retries at the short interval. It is never reset, so after 100 short retries
        /// every later retry waits 2000 ms.
        /// </summary>
        private int retryCounter;

        public static RoutingActivator Start(IIso13400Tcp iso13400Tcp, RoutingActivationType routingActivationType,
            AuthenticationCondition authenticationCondition)
        {
            lock (_lockActivators)
            {
                // Stopping the previous activator removes its handlers and timer, so it no longer
                // reacts to this connection's events.
                if (Activators.TryGetValue(iso13400Tcp, out RoutingActivator alreadyRetry))
                {
                    alreadyRetry.Stop();
                    Activators.Remove(iso13400Tcp);
                }

                var activator = new RoutingActivator(iso13400Tcp, routingActivationType, authenticationCondition);
                Activators.Add(iso13400Tcp, activator);
                return activator;
            }
        }

        private RoutingActivator(IIso13400Tcp is013400Tcp, RoutingActivationType routingActivationType,
            AuthenticationCondition authenticationCondition)
        {
            lock (syncObject)
            {
                iso13400Tcp = is013400Tcp;
                this.routingActivationType = routingActivationType;
                this.authenticationCondition = authenticationCondition;
                // Subscribing before the first send gives the reply a handler. A reply on another
                // thread waits on syncObject until construction finishes.
                iso13400Tcp.RoutingResponse += RoutingResponse;

                SendRequest();
            }
        }

        /// <summary>
        /// A second call returns at once. Removing the timer and both handlers ends all further
        /// activity from this instance.
        /// </summary>
        public void Stop()
        {
            lock (syncObject)
            {
                if (isStopped)
                {
                    return;
                }

                isStopped = true;
                DisposeTimer();
                iso13400Tcp.RoutingResponse -= RoutingResponse;
                iso13400Tcp.AuthenticationResponse -= AuthenticationResponse;
            }
        }

        /// <summary>
        /// For example, calls 1 to 100 return 100 ms and raise the counter, while call 101 and
        /// every later call return 2000 ms.
        /// </summary>
        private int GetNextRetryInterval()
        {
            if ((retryCounter < MaxNoOfInitialRetries))
            {
                retryCounter++;
                return InitialRetryIntervalMs;
            }

            return LongerRetryIntervalMs;
        }

        private void SendRequest()
        {
            try
            {
                iso13400Tcp.SendRoutingActivation(routingActivationType);
            }
            catch (Exception)
            {
                // Could be connection lost. In this case hope that the outer connection handling
                // would dispose this object and make a new attempt.
                Stop();
            }
        }

        private void RoutingResponse(RoutingActivationResponse response)
        {
            lock (syncObject)
            {
                if (this.isStopped)
                {
                    return;
                }

                // Authentication starts when the condition is Always, or when it is neither Never
                // nor Always and the response has an OEM-reserved field whose first byte is 0x01.
                // Otherwise the request is retried with CentralSecurity.
                if (response.ResponseCode == RoutingActivationResponseCode.DeniedMissingAuthentication)
                {
                    routingActivationType = RoutingActivationType.CentralSecurity;
                    if (authenticationCondition != AuthenticationCondition.Never &&
                        ((authenticationCondition == AuthenticationCondition.Always) ||
                         ((response.ReservedOem != null) && (response.ReservedOem[0] == 0x01))))
                    {
                        StartAuthenticationProcedure();
                        return;
                    }
                }
                else if (response.ResponseCode != RoutingActivationResponseCode.WillBeActivatedConfirmationRequired)
                {
                    Stop();
                    return;
                }

                ScheduleNewRequest();
            }
        }

        private void StartAuthenticationProcedure()
        {
            // Removing before adding keeps a single subscription even if authentication starts
            // again after a retry.
            iso13400Tcp.AuthenticationResponse -= AuthenticationResponse;
            iso13400Tcp.AuthenticationResponse += AuthenticationResponse;
            // Null data is accepted here because the payload check only demands data for SendKey.
            iso13400Tcp.SendAuthenticationRequest(SecurityAccessType.RequestSeed, null);
        }

        private void AuthenticationResponse(AuthenticationResponse response)
        {
            lock (syncObject)
            {
                if (this.isStopped)
                {
                    return;
                }

                // A failed result at either authentication step stops the activator.
                if (response.AuthenticationResult != AuthenticationResult.Ok)
                {
                    Stop();
                    return;
                }

                if (response.SecurityAccessType == SecurityAccessType.RequestSeed)
                {
                    // An all-zero seed, including an empty one since All is true on no elements,
                    // skips sending a key and goes back to routing activation.
                    if (AreAllBytesZero(response.SecuritySeed))
                    {
                        ScheduleNewRequest();
                        return;
                    }

                    // Answers the seed with the computed key. The reply arrives in this same
                    // handler with access type SendKey.
                    var key = CalculateKey(response.SecuritySeed);
                    iso13400Tcp.SendAuthenticationRequest(SecurityAccessType.SendKey, key);
                }
                else if (response.SecurityAccessType == SecurityAccessType.SendKey)
                {
                    ScheduleNewRequest();
                }
            }
        }

        private static bool AreAllBytesZero(IEnumerable<byte> data)
        {
            return data.All(b => b == 0x00);
        }

        /// <summary>
        /// Builds the key with the development one's-complement calculation on the received seed.
        /// </summary>
        private byte[] CalculateKey(byte[] securitySeed)
        {
            var keyCalculator = new DevelopmentSecurityData(1, null, DevelopmentKeyCalculation.OnesComplement);
            return keyCalculator.CalculateKey(securitySeed);
        }

        /// <summary>
        /// Disposing first leaves at most one timer in place, so repeated responses do not stack
        /// retries.
        /// </summary>
        private void ScheduleNewRequest()
        {
            DisposeTimer();
            ActivateTimer();
        }

        private void ActivateTimer()
        {
            // One-shot, because the period is Infinite, so each further retry needs another
            // ScheduleNewRequest.
            timer = new Timer(TimerCallback, null, GetNextRetryInterval(), Timeout.Infinite);
        }

        private void DisposeTimer()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// A callback already queued when Stop disposes the timer can still run, so isStopped is
        /// checked again under the lock.
        /// </summary>
        private void TimerCallback(object state)
        {
            lock (syncObject)
            {
                if (this.isStopped)
                {
                    return;
                }

                SendRequest();
            }
        }
    }
}
