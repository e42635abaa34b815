/*
 * Output driver entry given as a reference: its to attribute names a driver defined elsewhere, and
 * ConfStreamOutput accepts it under the Ref element.
 */
using Icon.Elements.Common.Inputs.File;
using Icon.Elements.Common.Inputs.SerialPort;
using Icon.Elements.Common.Inputs.TcpConnect;
using Icon.Elements.Common.Inputs.TcpListen;
using Icon.Elements.Common.Inputs.Udp;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfStreamOutputDriverRef : ConfStreamOutputDriver {
        [XmlAttribute]
        public string to { get; set; } = null!;
    }
}
