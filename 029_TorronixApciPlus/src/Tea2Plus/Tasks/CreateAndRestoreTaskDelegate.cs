/*
 * Internal factory delegate that builds a task from an ECU reset subfunction and a session type.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Schemas;

namespace Torronix.ApciPlus.Tea2Plus.Tasks;

internal delegate ITask CreateAndRestoreTaskDelegate(ECUResetSubfunction resetType, SessionType sessionType);
