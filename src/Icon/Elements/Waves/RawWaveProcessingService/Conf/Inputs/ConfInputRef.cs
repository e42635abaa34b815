/*
 * Input entry that points to an input already known to the handler instead of creating one, so
 * several sections can feed from the same source.
 */
using App.Recording;
using Hosting;
using Icon.Elements.Common.Inputs.File;
using Icon.Elements.Common.Inputs.SerialPort;
using Icon.Elements.Common.Inputs.TcpConnect;
using Icon.Elements.Common.Inputs.TcpListen;
using Icon.Elements.Common.Inputs.Udp;
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfInputRef : ConfInput {
        [XmlAttribute]
        public string to { get; set; } = null!;
        public override ITargetRegistry GetInput(ISource ctx) {
            // The to name must already be findable through the handler; otherwise setup stops with
            // an exception naming it.
            if (!ctx.Handler.TryFind(to, out var input)) throw new Exception("Wave driver not defined: " + to);
            return input;
        }
    }
}
