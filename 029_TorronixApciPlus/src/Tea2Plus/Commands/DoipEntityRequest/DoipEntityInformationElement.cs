using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Result;
using Torronix.ApciPlus.DoIP.Entities;
using Torronix.ApciPlus.DoIP.Entities.VehicleAnnouncements;
using Torronix.ApciPlus.DoIP.Entities.VehicleInformation;
using static Torronix.ApciPlus.DoIP.DoIPConstants;

namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;
