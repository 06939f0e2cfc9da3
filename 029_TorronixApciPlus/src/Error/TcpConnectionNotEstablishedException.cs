/*
 * Represents a failed TCP connection as an exception that keeps the target IP address and the
 * underlying error, and gives an IRemediable hint naming that address.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Torronix.ApciPlus.Error
{
	/// <summary>
	/// Exception to signal failed TCP connection
    /// </summary>
    public class TcpConnectionNotEstablishedException : Exception, IRemediable
	{
		/// <summary>
		/// Kept only so ProposedAction can name the address; no property exposes it.
		/// </summary>
		readonly IPAddress ipAddress;

		internal TcpConnectionNotEstablishedException(IPAddress ipAddress, Exception innerException)
			: base("No TCP connection established.", innerException)
		{
			this.ipAddress = ipAddress;
		}

        /// <summary>
        /// See <see cref="IRemediable.ProposedAction"/>.
        /// </summary>
		public string ProposedAction
		{
			get
			{
                // A null address formats as empty text between the parentheses.
                return string.Format("Make sure you have the correct IP address ({0}).\r\nMake sure the TCP communication peer is ready to accept connection.",
                                     ipAddress);
			}
		}
	}
}
