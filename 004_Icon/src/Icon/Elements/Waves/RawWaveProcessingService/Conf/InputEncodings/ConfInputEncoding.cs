using Icon.Common;
using Icon.Elements.Common.Inputs.Network.Codecs;
using Icon.Elements.Common.Inputs.Network.Codecs.DotNet;
using Icon.Elements.Common.Inputs.Udp.Codecs;
using Icon.Elements.Serial.Codecs;
using Icon.Elements.Serial.Codecs.Timestamp;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    /// <summary>
    /// Base for entries in InputEncoding; the element name selects the subclass.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfInputEncoding { }
}
