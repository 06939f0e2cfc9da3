/*
 * Holds the most recent request header in memory and writes one JSON log entry for each distinct
 * header it sees. AddOrUpdate always makes the given header the current one. Under the same lock,
 * it then checks the header's hash code against the codes already logged. For a new code it
 * resolves the user id from the token, builds LogMetadata from a copy without the token,
 * serializes it and sends it to the logger registered under the "header" key. Delete clears the
 * current header and Get returns it.
 */
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using System.Diagnostics;

using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using ElvaRo.Infrastructure.Services.Logging;
using ElvaRo.Infrastructure.Interfaces;
using ElvaRo.Infrastructure.Domain.Logging;

namespace ElvaRo.Infrastructure.Repositories;

/// <summary>
/// Repository for managing the last used HTTP header.
/// </summary>
internal class HeaderRepository : IHeaderRepository
{
    /// <summary>
    /// Taken from the version of the assembly that contains LogStorageService. If the assembly has
    /// no name or version, the value is null.
    /// </summary>
    private static readonly string prodComVersion = typeof(LogStorageService).Assembly?.GetName()?.Version?.ToString();

    private const string AppName = "prodcom-core";

    private readonly ILogger logger;
    private readonly IUserService userService;
    private readonly ISerializer serializer;
    /// <summary>
    /// Holds the hash codes of the headers already logged. No member removes entries, so a header
    /// that was logged once is not logged again, even after Delete.
    /// </summary>
    private readonly List<int> headerHashCodes = [];
    /// <summary>
    /// Guards both header and headerHashCodes, so that storing, checking and recording a header
    /// happen as one step.
    /// </summary>
    private readonly Lock lockThis = new();

    private IHeader header;

    /// <summary>
    /// Initializes a new instance of the <see cref="HeaderRepository"/> class.
    /// </summary>
    /// <param name="logger">Logger.</param>
    /// <param name="userService">User service.</param>
    /// <param name="serializer">Serializer.</param>
    public HeaderRepository(
        [FromKeyedServices("header")][System.Diagnostics.CodeAnalysis.DisallowNull] ILogger logger,
        [System.Diagnostics.CodeAnalysis.DisallowNull] IUserService userService,
        [System.Diagnostics.CodeAnalysis.DisallowNull] ISerializer serializer)
    {
        System.ArgumentNullException.ThrowIfNull(logger);
        System.ArgumentNullException.ThrowIfNull(serializer);

        this.logger = logger;
        this.userService = userService;
        this.serializer = serializer;
    }

    /// <inheritdoc />
    public void AddOrUpdate(IHeader header)
    {
        // A null header is ignored, and the header stored earlier stays current.
        if (header is null)
        {
            return;
        }

        lock (lockThis)
        {
            // The header is stored before the duplicate check, so a header that has already been
            // seen still becomes the current one.
            this.header = header;

            var headerWithoutToken = CloneWithoutToken(header);
            // The hash is taken from the header that was passed in, not from the copy without the
            // token.
            var hashCode = header.GetHashCode();

            if (headerHashCodes.Contains(hashCode))
            {
                return;
            }

            headerHashCodes.Add(hashCode);

            // The token is used here only to look up the user id. The logged metadata is built
            // from the copy without the token.
            var user = userService.GetUserId(header.Token)!;
            var logMetadata = ConvertToLogMetadata(headerWithoutToken, user);
            var message = serializer.SerializeToJson(logMetadata, false);

            logger.Information(message);
        }
    }

    /// <inheritdoc />
    public void Delete()
    {
        lock (lockThis)
        {
            header = null;
        }
    }

    /// <inheritdoc />
    public IHeader Get() => header;

    /// <summary>
    /// Copies every field except Token, so the serialized metadata and its Header property carry no
    /// token.
    /// </summary>
    private static Header CloneWithoutToken(IHeader header)
    {
        return new()
        {
            SessionId = header.SessionId,
            ApplicationIdentifier = header.ApplicationIdentifier,
            ApplicationVersion = header.ApplicationVersion,
            SuiteIdentifier = header.SuiteIdentifier,
            TraceState = header.TraceState
        };
    }

    private static LogMetadata ConvertToLogMetadata(Header header, string userId)
    {
        // Traceparent is the id of the ambient Activity, and it is null when no activity is
        // running.
        return new LogMetadata
        {
            App = AppName,
            ApplicationId = header.ApplicationIdentifier,
            SessionId = header.SessionId,
            Timestamp = DateTime.UtcNow,
            Traceparent = Activity.Current?.Id,
            UserId = userId,
            ProdComVersion = prodComVersion,
            Header = header
        };
    }
}
