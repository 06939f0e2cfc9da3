/*
 * Adapts Microsoft.Extensions.Logging to two sinks. Each entry is formatted once and then written
 * to both a private log and a public log wrapper. The provider creates one logger per category. It
 * passes in the scope provider that the framework set or, if none was set, a new
 * LoggerExternalScopeProvider. Scopes are pushed onto that provider. IsEnabled accepts every
 * level, so any filtering is left to the framework.
 */
using Microsoft.Extensions.Logging;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.DoIP.Iso13400;

namespace Torronix.ApciPlus.Logging
{
	internal class BothLogger : ILogger
	{
		private IExternalScopeProvider? _scopeProvider;
		private readonly IPrivateLog _privateLog;
		private readonly IPublicLoggerWrapper _publicLog;

		public BothLogger(IPrivateLog privateLog, IPublicLoggerWrapper publicLog, IExternalScopeProvider scopeProvider) 
		{
			_scopeProvider = scopeProvider;
			_privateLog = privateLog;
			_publicLog = publicLog;
		}

		internal BothLogger(string categoryName, IExternalScopeProvider scopeProvider) : this(new PrivateLog(categoryName),
			new PublicLog(categoryName), scopeProvider)
		{
		}

		public IDisposable ?BeginScope<TState>(TState state)
		{
			return _scopeProvider?.Push(state);
		}
		public bool IsEnabled(LogLevel logLevel)
		{
			return true;
		}

		public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception,
			Func<TState, Exception?, string> formatter)
		{
			string message;
#pragma warning disable CS8604 // Possible null reference argument.
			message = formatter.Invoke(state, exception);
#pragma warning restore CS8604 // Possible null reference argument.

			switch(logLevel)
			{
				case LogLevel.Trace:
					_privateLog.Trace(message);
				_publicLog.Trace(message);
				break;
				case LogLevel.Debug:
					_privateLog.Debug(message);
				_publicLog.Debug(message);
				break;
				case LogLevel.Information:
					// Information maps to the private State level and to the public Info level.
					_privateLog.State(message);
				_publicLog.Info(message);
				break;
				case LogLevel.Warning:
					// For Warning and Error, the private log gets the exception object when one is
					// present, not the formatted message. The public log always gets the message.
					if(exception != null)
				{
					_privateLog.Warn(exception);
				}
				else
				{
					_privateLog.Warn(message);
				}
				_publicLog.Warn(message);
				break;
				case LogLevel.Error:
					if(exception != null)
				{
					_privateLog.Error(exception);
				}
				else
				{
					_privateLog.Error(message);
				}
				_publicLog.Error(message);
				break;
				case LogLevel.Critical:
					if(exception != null)
				{
					_privateLog.Fatal(exception);
				}
                else
				{
					// The private Fatal call is always given an exception here, so a Critical
					// entry with no exception wraps the message in a new Exception.
					_privateLog.Fatal(new Exception(message));
				}
				_publicLog.Fatal(message);
				break;
				default:
					// Any level not listed above, such as LogLevel.None, throws ArgumentException
					// rather than being ignored.
					throw new ArgumentException($"Unknown log level: {logLevel}", nameof(logLevel));
			}
		}
	}

    [ProviderAlias("BothLog")]
	internal sealed class BothLoggerProvider : ILoggerProvider, ISupportExternalScope
	{
		private IExternalScopeProvider? _scopeProvider;
		public void SetScopeProvider(IExternalScopeProvider scopeProvider)
		{
			_scopeProvider = scopeProvider;
		}

		public ILogger CreateLogger(string categoryName)
		{
			// Falls back to a fresh scope provider when SetScopeProvider was never called, so
			// BeginScope still returns a scope.
			var scopeProvider = _scopeProvider ?? new LoggerExternalScopeProvider();
			return new BothLogger(categoryName, scopeProvider);
		}

		public void Dispose() { }
	}
}
