/*
 * Base of every input kind in the Inputs lists: an id attribute plus GetInput, which returns the
 * source for a context. Every kind shown builds a new source except the Ref kind, which looks up
 * an existing one.
 */
using App.Recording;
using Hosting;
using Icon.Elements.Common.Inputs.File;
using Icon.Elements.Common.Inputs.SerialPort;
using Icon.Elements.Common.Inputs.TcpConnect;
using Icon.Elements.Common.Inputs.TcpListen;
using Icon.Elements.Common.Inputs.Udp;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfInput {
        [XmlAttribute]
        public string id { get; set; } = null!;
        public abstract ITargetRegistry GetInput(ISource ctx);
    }
}
