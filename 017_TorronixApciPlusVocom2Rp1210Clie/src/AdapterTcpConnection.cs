/*
 * Opens a TCP connection to an endpoint through the injected net factory, optionally wraps its
 * stream in an SslStream, and hands the stream to a StreamConnection that shares this object's
 * single MessageDispatcher. Connect throws when the new connection reports it is not connected.
 */
using System;
using System.Net.Security;

namespace Torronix.ApciPlus.Vocom2Rp1210Client;

internal class AdapterTcpConnection(INetFactory netFactory) : IAdapterTcpConnection
{
    AdapterTcpConnection() : this(NetFactory.Instance)
    {
    }

    public static AdapterTcpConnection Instance { get; } = new AdapterTcpConnection();

    /// <summary>
    /// Created once per instance, so every connection made through the shared Instance routes its
    /// data through the same dispatcher.
    /// </summary>
    readonly MessageDispatcher dispatcher = new();

    public IStreamConnection? Connect(Endpoint endpoint, bool useSSl, RemoteCertificateValidationCallback? validationCallback = null)
    {
        var tcpClient = netFactory.CreateTcpClient();
        tcpClient.Connect(endpoint);
        System.IO.Stream? stream = null;
        if (useSSl)
        {
            // Passing false for leaveInnerStreamOpen makes the SslStream own the network stream;
            // with no callback given, certificate checks go to
            // Utilities.Security.UserCertificateValidation.
            stream = new SslStream(tcpClient.GetStream(),
                false,
                validationCallback ?? UserCertificateValidationCallback);
        }
        else
        {
            stream = tcpClient.GetStream();
        }

        if (stream != null)
        {
            var connection = new StreamConnection(stream, dispatcher, endpoint.Ip, useSSl);
            if (!connection.IsConnected)
            {
                throw new Exception("Could not connect.");
            }

            return connection;
        }

        return null;
    }

    bool UserCertificateValidationCallback(object sender,
        System.Security.Cryptography.X509Certificates.X509Certificate? certificate,
        System.Security.Cryptography.X509Certificates.X509Chain? chain,
        SslPolicyErrors sslPolicyErrors)
    {
        return Utilities.Security.UserCertificateValidation(
            sender,
            certificate,
            chain,
            sslPolicyErrors);
    }
}

/// <summary>
/// IP address
/// </summary>
public class IPAddress(string address)
{
    public override string ToString()
    {
        return address;
    }
}
