using System;
using System.IO;
using System.Xml.Serialization;

namespace LorreTro.CommonHelpers
{
    /// <summary>
    /// A firewall schedule; Pack and Unpack give and read its XML form.
    /// </summary>
    public class Schedule
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(Schedule));

        public Guid Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The schedule as XML text.
        /// </summary>
        public string Pack()
        {
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Makes the schedule back from the text that Pack gave.
        /// </summary>
        public static Schedule Unpack(string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return (Schedule)serializer.Deserialize(reader);
            }
        }
    }
}
