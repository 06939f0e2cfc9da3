/*
 * Adapts context messages to a Microsoft ILogger. Each level method first checks that level on the
 * logger. It then wraps the message in an event stamped with Environment.TickCount, formats the
 * event with InternalLayout, and writes it at the matching LogLevel. Fatal maps to Critical.
 */
using System;
using Microsoft.Extensions.Logging;
namespace Torronix.ApciPlus.Logging
{
	internal class InternalLog : IInternalLog
	{
		private readonly ILogger _logger;
		private readonly InternalLayout _layout;
		private readonly string _logName;
		/// <summary>
		/// Environment.TickCount counts milliseconds, so 1000 ticks per second lets InternalLayout
		/// turn tick differences into real time.
		/// </summary>
		public const long TicksPerSecond = 1000;

		/// <summary>
		/// referenceTime must be a TickCount value, because every event is stamped with TickCount
		/// and measured against it.
		/// </summary>
		public InternalLog(string name, long referenceTime)
		{
			_layout = new InternalLayout(referenceTime, TicksPerSecond);
			_logger = StaticModuleLoggerFactory.Instance.GetStaticLogger(name);
			_logName = name;
		}

		public InternalLog(Type type, long referenceTime)
		{
			_layout = new InternalLayout(referenceTime, TicksPerSecond);
			_logger = StaticModuleLoggerFactory.Instance.GetStaticLogger(type);
			// The full type name is used, and InternalLayout.GetClassName later shortens it to the
			// part after the last dot.
			_logName = type.ToString();
		}

		public void Fatal(PrivateLog.ContextMessage contextMessage)
		{
			if (!IsFatalEnabled)
			{
				return;
			}

			// The timestamp is taken here, after the enablement check, not when the caller built
			// the message.
			var ev = new ApciPlusLoggingEvent(_logName, contextMessage, Environment.TickCount);
			var logMessage = _layout.Format(ev);
			_logger.LogCritical(logMessage);
		}

		public void Error(PrivateLog.ContextMessage contextMessage)
		{
			if (!IsErrorEnabled)
			{
				return;
			}

			var ev = new ApciPlusLoggingEvent(_logName, contextMessage, Environment.TickCount);
			var logMessage = _layout.Format(ev);
			_logger.LogError(logMessage);
		}

		public void Warn(PrivateLog.ContextMessage contextMessage)
		{
			if (!IsWarnEnabled)
			{
				return;
			}

			var ev = new ApciPlusLoggingEvent(_logName, contextMessage, Environment.TickCount);
			var logMessage = _layout.Format(ev);
			_logger.LogWarning(logMessage);
		}

		public void Info(PrivateLog.ContextMessage contextMessage)
		{
			if (!IsInfoEnabled)
			{
				return;
			}

			var ev = new ApciPlusLoggingEvent(_logName, contextMessage, Environment.TickCount);
			var logMessage = _layout.Format(ev);
			_logger.LogInformation(logMessage);
		}

		public void Debug(PrivateLog.ContextMessage contextMessage)
		{
			if (!IsDebugEnabled)
			{
				return;
			}

			var ev = new ApciPlusLoggingEvent(_logName, contextMessage, Environment.TickCount);
			var logMessage = _layout.Format(ev);
			_logger.LogDebug(logMessage);
		}

		public void Trace(PrivateLog.ContextMessage contextMessage)
		{
			if (!IsTraceEnabled)
			{
				return;
			}

			var ev = new ApciPlusLoggingEvent(_logName, contextMessage, Environment.TickCount);
			var logMessage = _layout.Format(ev);
			_logger.LogTrace(logMessage);
		}

		/// <summary>
		/// The framework has no Fatal level, so Fatal enablement follows Critical.
		/// </summary>
		public bool IsFatalEnabled => _logger.IsEnabled(LogLevel.Critical);

		public bool IsErrorEnabled => _logger.IsEnabled(LogLevel.Error);

		public bool IsWarnEnabled => _logger.IsEnabled(LogLevel.Warning);

		public bool IsInfoEnabled => _logger.IsEnabled(LogLevel.Information);

		public bool IsDebugEnabled => _logger.IsEnabled(LogLevel.Debug);

		public bool IsTraceEnabled => _logger.IsEnabled(LogLevel.Trace);
	}
}
