using System;
using System.Collections.Generic;
using System.Globalization;

namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// A TCP or UDP port of a rule.
    /// </summary>
    public class Port
    {
        public int Number { get; set; }

        /// <summary>
        /// Parses a comma list such as "80,8080"; null or empty gives an empty list.
        /// </summary>
        public static List<Port> ParsePorts(string ports)
        {
            List<Port> result = new List<Port>();
            if (string.IsNullOrEmpty(ports))
                return result;
            foreach (string part in ports.Split(','))
            {
                result.Add(new Port { Number = ushort.Parse(part.Trim(), NumberStyles.None, CultureInfo.InvariantCulture) });
            }
            return result;
        }

        public override string ToString()
        {
            return Number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
