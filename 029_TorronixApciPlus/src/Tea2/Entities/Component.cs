/*
 * Describes a module by type, caption, part number and optional issue. The part number is checked
 * on construction. An invalid one is not thrown; instead PartNumber stays null and Exception
 * records the reason.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Torronix.ApciPlus.Tea2.Entities
{
    public class Component
    {
        public Component(ModuleType moduleType, string caption, string partNumber)
            : this(moduleType, caption, partNumber, null)
        {
        }

        public Component(ModuleType moduleType, string caption, string partNumber, string issue)
        {
            // ModuleType is assigned before validation because the validation messages include it.
            ModuleType = moduleType;
            PartNumber = null;
            if (PartnumberIsValid(partNumber)) PartNumber = partNumber;
            Issue = issue;
            Caption = caption;
        }

        public string PartNumber { get; private set; }
        
        public string Issue { get; private set; }

        public ModuleType ModuleType { get; private set; }

        public string Caption { get;  internal set; }

        public Exception Exception { get; internal set; }

        private bool PartnumberIsValid(string partnumber)
        {
            // For example, "12345678" passes and "123456789" (length 9) fails. An empty string
            // passes both checks.
            if (partnumber.Length > 8)
            {
                Exception = new ArgumentOutOfRangeException(string.Format("Partnumber {0} has wrong length for module type {1}. Expected length <= 8, currenth length = {2}", partnumber, ModuleType, partnumber.Length), "partnumber");
                return false;
            }

            // Any character outside '0' to '9', such as in "12A4" or "-1", is rejected with a
            // FormatException.
            if (partnumber.Any(c => c < '0' || c > '9'))
            {
                Exception = new FormatException(string.Format("Partnumber can only contain numbers. Read Partnumber: {0} for module type {1}.", partnumber, ModuleType));
                return false;
            }

            return true;
        }
    }
}
