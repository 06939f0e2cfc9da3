/*
 * Shared holder of an ILoggerFactory for code that has no injected logger. It starts with a bare
 * framework LoggerFactory, which has no providers, until Initialize swaps in an ApciLoggerFactory.
 */
using System;
using Microsoft.Extensions.Logging;

namespace Torronix.ApciPlus.Logging
{
	//To be used when logger is not available. Loggers are no longer static
	internal class StaticLoggerFactory
	{
		private static readonly Lazy<StaticLoggerFactory> LazyInstance = new(() => new StaticLoggerFactory());
		public static StaticLoggerFactory Instance = LazyInstance.Value;
		public StaticLoggerFactory()
		{
		}

		private ILoggerFactory LoggerFactory { get; set; } = new Microsoft.Extensions.Logging.LoggerFactory();

		/// <summary>
		/// Only loggers created after this call use the new factory. Loggers created earlier stay
		/// bound to the old one.
		/// </summary>
		public void Initialize(ApciLoggerFactory loggerFactory)
		{
			LoggerFactory = loggerFactory;
		}

		public ILogger GetStaticLogger<T>()
		{
			return LoggerFactory.CreateLogger<T>();
		}

		public ILogger GetStaticLogger(Type type)
		{
			return LoggerFactory.CreateLogger(type);
		}

		public ILogger GetStaticLogger(string name)
		{
			return LoggerFactory.CreateLogger(name);
		}
	}
}
