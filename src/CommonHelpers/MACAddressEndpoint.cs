using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// A MAC address that a rule matches.
    /// </summary>
    public class MACAddressEndpoint
    {
        public string Address { get; set; }

        /// <summary>
        /// Parses a comma list such as "00-15-5D-0A-0B-0C"; null or empty gives none.
        /// </summary>
        public static List<MACAddressEndpoint> ParseMACAddresses(string addresses)
        {
            List<MACAddressEndpoint> result = new List<MACAddressEndpoint>();
            if (string.IsNullOrEmpty(addresses))
                return result;
            foreach (string part in addresses.Split(','))
            {
                byte[] bytes = PhysicalAddress.Parse(part.Trim()).GetAddressBytes();
                if (bytes.Length != 6)
                    throw new FormatException(string.Format("'{0}' is not a MAC address.", part));
                result.Add(new MACAddressEndpoint { Address = BitConverter.ToString(bytes) });
            }
            return result;
        }

        public override string ToString()
        {
            return Address;
        }
    }
}
