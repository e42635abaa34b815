using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.InputEncodings {
    /// <summary>
    /// Base for entries in InputEncoding; the element name selects the subclass.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfInputEncoding { }
}
