/*
 * Exposes a fixed set of category names; each read of SerialCategory builds a new list, so a
 * caller that changes it affects no other caller.
 */
using System.Collections.Generic;

using DALTAVO;

namespace DALTAVO
{
    public static class GlobalConfig
    {
        public static List<string> SerialCategory
        {
            get
            {
                return new List<string>
                {
                    "EDC", "CONTACTLESS", "SIGNPAD", "HUB", "SCANNER", "BSS", "BASE"
                };
            }
        }

    }
}
