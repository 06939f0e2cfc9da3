using System;
using Dordera.ProdCom.Types.Model.Device;

namespace Dordera.ProdCom.Types.Services.ProductService;

/// <summary>
/// Service header model hold information like authentication token and session id.
/// </summary>
public interface IHeader : IEquatable<IHeader>
{
    /// <summary>
    /// VOCOM adapter that should be used.
    /// </summary>
    public IAdapter Adapter { get; }

    /// <summary>
    /// JWT from login.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public string Token { get; }

    /// <summary>
    /// Language code for the user. As an example "en-US".
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public string UserLanguage { get; }

    /// <summary>
    /// Session identifier from the application level to keep track of the session.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public string SessionId { get; }

    // ReSharper disable once InconsistentNaming
    public string ApplicationApiKey { get; }

    // ReSharper disable once InconsistentNaming
    public string ApplicationIdentifier { get; }

    // ReSharper disable once InconsistentNaming
    public string ApplicationVersion { get; }

    // ReSharper disable once InconsistentNaming
    public string SuiteIdentifier { get; }

    // ReSharper disable once InconsistentNaming
    public string TraceState { get; }
}
