using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Icon.Elements.Licensing.LicenseFile
{
    /// <summary>
    /// The request and grant payloads are generic, so callers can bind richer subclasses. The base
    /// types keep unknown XML children.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    [XmlRoot("IconLicense")]
    public class IconLicense<R, G>
        where R : Request
        where G : Grants
    {
        /// <summary>
        /// productId is serialized as an attribute of the IconLicense root, not as a child element.
        /// </summary>
        [XmlAttribute]
        public string productId { get; set; }
        public R Request { get; set; }
        public G Grants { get; set; }
    }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class Request
    {
        /// <summary>
        /// Captures every child element with no matching member, so unknown content survives a
        /// read-and-write round trip.
        /// </summary>
        [XmlAnyElement]
        public List<XmlElement> Unknown { get; set; }
    }

    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class Grants
    {
        [XmlAnyElement]
        public List<XmlElement> Unknown { get; set; }
    }
}
