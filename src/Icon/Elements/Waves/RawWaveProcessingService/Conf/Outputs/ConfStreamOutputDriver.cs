/*
 * Base of the serial, file, TCP-connect and Ref output driver kinds; the only shared setting is
 * the id attribute, read from XML.
 */
using Icon.Elements.Common.Inputs.File;
using Icon.Elements.Common.Inputs.SerialPort;
using Icon.Elements.Common.Inputs.TcpConnect;
using Icon.Elements.Common.Inputs.TcpListen;
using Icon.Elements.Common.Inputs.Udp;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfStreamOutputDriver {
        [XmlAttribute]
        public string id { get; set; } = null!;
    }
}
