/*
 * Immutable result of the normal-mode request, carrying only whether the ECU's login status was
 * unknown.
 */
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Tea2 {
    public class SetEcuNormalModeResults : ISetEcuNormalModeResults {
        public SetEcuNormalModeResults(bool loginStatusUnknown) {
            LoginStatusUnknown = loginStatusUnknown;
        }

        public bool LoginStatusUnknown { get; private set; }
    }
}
