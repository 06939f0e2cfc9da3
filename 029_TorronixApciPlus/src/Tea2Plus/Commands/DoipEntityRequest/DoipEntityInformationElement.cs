using System.Diagnostics.CodeAnalysis;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.DoIP.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.DoipEntityRequest;
