using System.Collections.Generic;
using System.Net;

namespace LorreTro.CommonHelpers.CommonData
{
    /// <summary>
    /// One IP address, or a range of them, that a rule matches.
    /// </summary>
    public class IPAddressEndpoint
    {
        public string FirstAddress { get; set; }

        public string LastAddress { get; set; }

        /// <summary>
        /// Parses a comma list of addresses ("192.168.5.1") and ranges ("192.168.5.1-192.168.5.255");
        /// null or empty gives none.
        /// </summary>
        public static List<IPAddressEndpoint> ParseAddresses(string addresses)
        {
            List<IPAddressEndpoint> result = new List<IPAddressEndpoint>();
            if (string.IsNullOrEmpty(addresses))
                return result;
            foreach (string part in addresses.Split(','))
            {
                string[] bounds = part.Split('-');
                string first = IPAddress.Parse(bounds[0].Trim()).ToString();
                string last = bounds.Length > 1 ? IPAddress.Parse(bounds[1].Trim()).ToString() : first;
                result.Add(new IPAddressEndpoint { FirstAddress = first, LastAddress = last });
            }
            return result;
        }

        public override string ToString()
        {
            return FirstAddress == LastAddress ? FirstAddress : FirstAddress + "-" + LastAddress;
        }
    }
}
