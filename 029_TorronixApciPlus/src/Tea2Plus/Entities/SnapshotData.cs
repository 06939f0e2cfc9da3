using static Torronix.ApciPlus.Tea2Plus.Entities.SnapshotRecordNumber;

namespace Torronix.ApciPlus.Tea2Plus.Entities;
