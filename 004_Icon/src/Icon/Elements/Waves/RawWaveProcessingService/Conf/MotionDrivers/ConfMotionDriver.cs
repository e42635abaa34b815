using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers {
    /// <summary>
    /// Empty base for entries in ConfMotionCompensation.Driver.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfMotionDriver { }
}
