using Icon.Common;
using Icon.Elements.Common.Inputs.Network.Codecs;
using Icon.Elements.Common.Inputs.Udp.Codecs;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    /// <summary>
    /// Has no settings; the Raw element name alone selects it.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfRaw : ConfInputEncoding { }
}
