using System.Numerics;
using System.Security.Cryptography;

namespace Torronix.ApciPlus.Tools;
