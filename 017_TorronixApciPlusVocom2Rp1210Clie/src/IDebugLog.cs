/*
 * Minimal logging contract with info, warning and error levels.
 */
namespace Torronix.ApciPlus.Vocom2Rp1210Client {
    public interface IDebugLog {

        void Info(string msg);
        void Warn(string msg);
        void Error(string msg);
    }
}
