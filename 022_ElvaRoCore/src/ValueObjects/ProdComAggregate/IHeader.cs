/*
 * String header fields for a call: token, user language, session id, application key, identity and
 * version, suite id and trace state.
 */
namespace ElvaRo.Core.ValueObjects.ProdComAggregate
{
    public interface IHeader : IEquatable<IHeader>
    {
        public string Token { get; }
        public string UserLanguage { get; }
        public string SessionId { get; }
        public string ApplicationApiKey { get; }
        public string ApplicationIdentifier { get; }
        public string ApplicationVersion { get; }
        public string SuiteIdentifier { get; }
        public string TraceState { get; }
    }
}
