/*
 * Provides one shared application log that writes Information-level messages to loggers obtained
 * from LogBroker. Each message goes to a logger chosen by connection. With no connection, or a
 * connection whose Adapter is null, the base name is used as it is. Otherwise the name is built
 * from the connection name, an optional channel suffix and the base name. The static name helpers
 * give the communication and statistics logger names the same per-connection prefix.
 */
using System;

namespace Torronix.ApciPlus.Logging
{
	public class ApplicationLog
	{
		private static readonly Lazy<ApplicationLog> LazyInstance = new(() => new ApplicationLog());
		/// <summary>
		/// Reads the lazy value when the type is initialized, so every caller of Instance shares
		/// that one object.
		/// </summary>
		public static ApplicationLog Instance = LazyInstance.Value;
		public virtual bool TruncateTransferDataRequests { get; set; } = true;
		public string ApplicationLoggerName { get; internal set; } = "APP";

		public void InformNewConnection(ILogConnection connection)
		{
			// The "==>" prefix marks a new connection and the "<==" prefix a destroyed one, so a
			// log reader can pair them up.
			Write($"==> Connection {connection}");
		}

		public void InformDestroyedConnection(ILogConnection connection)
		{
			Write($"<== Connection {connection}");
		}

		internal IPublicLoggerWrapper GetApplicationLogger(ILogConnection connection)
		{
			// A null connection goes straight to the base name. A non-null connection goes through
			// GetLoggerName, which also falls back to the base name when Adapter is null.
			return LogBroker.GetApplicationLogger(connection == null ? ApplicationLoggerName : GetApplicationLoggerName(connection));
		}

		/// <summary>
		/// Example: Name "Link", Channel 2, default "APP" gives "Link:Ch2 APP". With no channel it
		/// gives "Link APP". The Adapter check decides only whether a prefix is added; its value is
		/// never used in the name.
		/// </summary>
		private static string GetLoggerName(string defaultName, ILogConnection connection)
		{
			if (connection == null || connection.Adapter == null)
			{
				return defaultName;
			}

			var builder = new System.Text.StringBuilder();
			builder.Append(connection.Name);
			if (connection.Channel.HasValue)
			{
				builder.AppendFormat(":Ch{0}", connection.Channel);
			}

			builder.Append(' ');
			builder.Append(defaultName);

			return builder.ToString();
		}

		internal string GetApplicationLoggerName(ILogConnection connection)
		{
			return GetLoggerName(ApplicationLoggerName, connection);
		}
		internal static string GetTea2PlusCommunicationLoggerName(ILogConnection connection)
		{
			return GetLoggerName(LogBroker.Tea2PlusCommunicationLoggerName, connection);
		}
		internal static string GetDoipCommunicationLoggerName(ILogConnection connection)
		{
			return GetLoggerName(LogBroker.DoipCommunicationLoggerName, connection);
		}
		internal static string GetTea2PlusCanCommunicationLoggerName(ILogConnection connection)
		{
			return GetLoggerName(LogBroker.Tea2PlusCanCommunicationLoggerName, connection);
		}
		internal static string GetTea2PlusUudtCommunicationLoggerName(ILogConnection connection)
		{
			return GetLoggerName(LogBroker.Tea2PlusUudtCommunicationLoggerName, connection);
		}
		internal static string GetSwdlStatisticsLoggerName(ILogConnection connection)
		{
			return GetLoggerName(LogBroker.SwdlStatisticsLoggerName, connection);
		}

		/// <summary>
		/// Pass -messages to the application logging device using the standard API
		/// </summary>
		public void Write(string format, params object[] args)
		{
			// The cast picks the connection overload rather than this params overload, so the
			// message goes to the logger named ApplicationLoggerName.
			Write((ILogConnection)null, format, args);
		}

		/// <summary>
		/// Pass -messages to the application logging device using the standard API
		/// </summary>
		public void Write(ILogConnection connection, string format, params object[] args)
		{
			// Always logs at Information level, whatever the message says.
			GetApplicationLogger(connection).Info(format, args);
		}
	}
}
