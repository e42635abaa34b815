using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    /// <summary>
    /// Has no settings; the Raw element name alone selects it.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfRaw : ConfInputEncoding { }
}
