/*
 * Adapts the shared IFactory contract for TEA2. It adds two CreateSoftwareDownload overloads. As
 * default interface members, it gives explicit IFactory implementations that throw
 * NotSupportedException, plus a SessionManager that returns null. Because they are explicit, these
 * bodies are reached only through an IFactory reference. Tea2Factory declares none of these
 * members, so a caller holding it as IFactory gets the exception;
 * ArchitectureAnalyzer.DetectFactory returns it that way for SAE J1587 connections. A class that
 * declares its own matching public member takes precedence over the body written here.
 */
using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Communication;

/// <include file="Documentation/ProjectDocumentation.xml" path="ProjectDocumentation/ITea2Factory/*" />
namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// An implementing class that omits any member below still compiles and falls back to the body
    /// written here for that member.
    /// </summary>
    public interface ITea2Factory : IFactory
    {
        /// <summary>
        /// Creates SoftwareDownload request
        /// </summary>
        /// <returns>SoftwareDownload request</returns>
        ISoftwareDownload CreateSoftwareDownload();

        /// <summary>
        /// Creates SoftwareDownload request
        /// </summary>
        /// <param name="connection">Connection to use</param>
        /// <returns>SoftwareDownload request</returns>
        ISoftwareDownload CreateSoftwareDownload(IConnection connection);

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        ITrailerNodeRequest IFactory.CreateTrailerNodeRequest()
        {
            // Calls such as ((IFactory)new Tea2Factory()).CreateTrailerNodeRequest() end here, so
            // the caller gets an exception rather than the null that Tea2Factory.CreateRequest
            // returns for an unmatched type.
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        ITrailerNodeRequest IFactory.CreateTrailerNodeRequest(IConnection connection)
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IFaultRequest IFactory.CreateFaultRequest()
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IFaultRequest IFactory.CreateFaultRequest(IConnection connection)
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        ITrailerFaultRequest IFactory.CreateTrailerFaultRequest()
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        ITrailerFaultRequest IFactory.CreateTrailerFaultRequest(IConnection connection)
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IFaultCountRequest IFactory.CreateFaultCountRequest()
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IFaultCountRequest IFactory.CreateFaultCountRequest(IConnection connection)
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IPrefailedDtcsRequest IFactory.CreatePrefailedDtcsRequest()
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IPrefailedDtcsRequest IFactory.CreatePrefailedDtcsRequest(IConnection connection)
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IVehicleFaultClearing IFactory.CreateVehicleFaultClearing()
        {
            // Tea2Factory has CreateFaultClearing but no vehicle-wide clearing, so through
            // IFactory this request kind throws while node fault clearing works.
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IVehicleFaultClearing IFactory.CreateVehicleFaultClearing(IConnection connection)
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IParameterRequest IFactory.CreateParameterRequest()
        {
            // Only the parameterless form is covered here. Tea2Factory declares the (connection)
            // and (connection, abortOnError) overloads itself, so through it those succeed while
            // this one throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The parameter types are written starting from the Architecture namespace, which resolves
        /// because Torronix.ApciPlus.Tea2 nests inside Torronix.ApciPlus.
        /// </summary>
        [Obsolete]
        Architecture.Commands.ParameterRequest.IParameterProperties IFactory.CreateParameterProperties(
             Architecture.Commands.ParameterRequest.ParameterProperty flags)
        {
            // The flags argument is never read. Tea2PlusFactory wraps flags in a
            // ParameterProperties, but here any value throws.
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IOnVehicleTestRequest IFactory.CreateOnVehicleTestRequest()
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IOnVehicleTestRun IFactory.CreateOnVehicleTestRun()
        {
            // Like the on-vehicle test request above, both run overloads throw, so no part of an
            // on-vehicle test can be created through IFactory on an implementer that omits them.
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IOnVehicleTestRun IFactory.CreateOnVehicleTestRun(IConnection connection)
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IParameterControl IFactory.CreateParameterControl()
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IParameterControl IFactory.CreateParameterControl(IConnection connection)
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IVehicleModeRequest IFactory.CreateVehicleModeRequest()
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IVehicleModeRequest IFactory.CreateVehicleModeRequest(IConnection connection)
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IEndorsementKeyRequest IFactory.CreateEndorsementKeyRequest()
        {
            throw new NotSupportedException();
        }

        // ReSharper disable once RedundantNameQualifier
        [Obsolete]
        IEndorsementKeyRequest IFactory.CreateEndorsementKeyRequest(IConnection connection)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        [Obsolete]
        IActivateDtco IFactory.CreateActivateDtco()
        {
            // Documentation comes from IFactory, yet the behaviour matches the members above:
            // every call throws.
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        [Obsolete]
        IActivateDtco IFactory.CreateActivateDtco(IConnection connection)
        {
            throw new NotSupportedException();
        }

        [Obsolete]
        Architecture.Sessions.ISessionManager IFactory.SessionManager
        {
            // Yields null rather than throwing, so reading the property through IFactory succeeds
            // and code that uses the session manager must check for null. Tea2PlusFactory returns
            // Tea2PlusContext.SessionManager instead.
            get { return null; }
        }

        /// <summary>
        /// Both power-state-control overloads throw, although Tea2Factory does create power-state
        /// requests through its own CreateVehiclePowerStateRequest overloads.
        /// </summary>
        [Obsolete]
        IVehiclePowerStateControl IFactory.CreateVehiclePowerStateControl(IConnection connection)
        {
            throw new NotSupportedException();
        }

        [Obsolete]
        IVehiclePowerStateControl IFactory.CreateVehiclePowerStateControl()
        {
            throw new NotSupportedException();
        }
    }
}
