/*
 * Forwards typed requests to MediatR and hands back the observable the matching handler returns. A
 * static constructor sets process-wide APCI+ library settings once, before the type is first used.
 */
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Constants;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Serilog;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using Torronix.ApciPlus.ApciWrapper;
using Torronix.ApciPlus.Communication.Iso15765;
using Torronix.ApciPlus.Tools;

namespace ElvaRo.ApciPlusWrapper.Services
{
	internal class ApciPlusService : IApciPlusService
	{
		/// <summary>
		/// Runs once per process before the first instance is created; the values are static
		/// library state, so they hold for every caller in the process.
		/// </summary>
		static ApciPlusService()
		{            
			ApciPassword.Password = ApciPlusConstants.ApciPassword;
			ApiAuthorization.Key = "YOUR_API_AUTHORIZATION_KEY";
			ApiAuthorization.SoftwareDownloadAuthorizationKey = 0UL;
			// Caps the ISO 15765 application layer at 50 simultaneous physical requests.
			Iso15765Settings.Default.ApplicationLayerSettings.SimultaneousPhysicalRequestsMax = 50;
		}

		private readonly IMediator mediator;
		private static bool isModuleLoggingConfigured;

		public ApciPlusService(
			[DisallowNull] IMediator mediator,
            [FromKeyedServices("apciDebug")][DisallowNull] ILogger logger)
        {
			// Both dependencies are required; a null one throws ArgumentNullException at
			// construction.
			ArgumentNullException.ThrowIfNull(mediator, nameof(mediator));
			ArgumentNullException.ThrowIfNull(logger, nameof(logger));
			this.mediator = mediator;
        }

		public async Task<IObservable<TResponse>> HandleAsync<TResponse>(Commands.IRequest<TResponse> request, CancellationToken cancellationToken = default) where TResponse : IResponse
		{
			// TResponse ties the handler's result type to the request; the cancellation token goes
			// straight to Send.
			return await mediator.Send(request, cancellationToken);
		}        
    }
}
